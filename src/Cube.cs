using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One block of the cluster. A block with at least two free faces can be picked; two picked blocks
/// with the same tag leave the cluster as a match.
/// </summary>
public class Cube : MonoBehaviour
{
    private Game game;
    private Util util;
    private Material defMat, highlightMat;

    // A neighbour is a sibling one unit away along one of the local axes.
    private readonly Vector3[] sides = {
        new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0),
        new Vector3(0, -1, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1)
    };

    void Start()
    {
        game = Camera.main.GetComponent<Game>();
        util = Camera.main.GetComponent<Util>();
        // Every block starts with the default material that Game.ReturnMaterials restores.
        defMat = game.selected1.GetComponent<MeshRenderer>().material;
        highlightMat = Resources.Load<Material>("highlight");
        toggleHighlight(false);
    }

    public bool twoSidesOpen()
    {
        int open = 0;
        foreach (Vector3 side in sides)
        {
            bool blocked = false;
            foreach (Transform other in transform.parent)
            {
                if (other != transform && Vector3.Distance(other.localPosition, transform.localPosition + side) < 0.1f)
                {
                    blocked = true;
                }
            }
            if (!blocked) open++;
        }
        return open >= 2;
    }

    public void toggleHighlight(bool on)
    {
        GetComponent<MeshRenderer>().material = on ? highlightMat : defMat;
    }

    void OnMouseDown()
    {
        // An open panel takes every click, and a block with fewer than two free faces can't be picked.
        if (Control.control.BoaActive() || !twoSidesOpen())
            return;

        Cube first = game.getSelected();
        if (first == null)
        {
            game.setSelected(this);
            game.selected1 = gameObject;
            toggleHighlight(true);
            sound.sd.PlaySelectSd();
        }
        else if (first == this)
        {
            toggleHighlight(false);
            game.setSelected(null);
        }
        else if (first.tag == tag)
        {
            game.setSelected(null);
            // Both leave the cluster at once, so the check for open pairs below no longer sees them.
            first.transform.parent = null;
            transform.parent = null;
            Destroy(first.gameObject);
            Destroy(gameObject);
            Control.control.matches--;
            Control.control.DestroyHints();
            Control.control.SetScores(tag);
            util.CheckNoMatches();
        }
        else
        {
            // A different tag: both highlights go back after Game's delay.
            game.selected2 = gameObject;
            toggleHighlight(true);
            game.ReturnMaterials();
            game.setSelected(null);
        }
    }
}
