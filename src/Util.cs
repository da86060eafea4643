/*
 * Builds and manages the board of paired blocks. Start picks block textures from the saved game
 * mode and instantiates the level prefab as Blocks. It then scrambles the children and sets the
 * match count to half the child count. A pair is available when two different children both report
 * twoSidesOpen() and share a tag. Hints uses that scan to mark one pair with stars, and
 * CheckNoMatches uses it to start a timed spin and a fresh scramble when no pair is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Util : MonoBehaviour
{
    public GameObject Blocks, star;

    bool shuffle, first;

    /// <summary>
    /// Indexed in parallel with both texture arrays, so neither texture array may be shorter than
    /// this one.
    /// </summary>
    [SerializeField] private Material[] listMaterialBlock;
    [SerializeField] private Texture[] listTextureVegateble;
    [SerializeField] private Texture[] listTexturePokemon;

    private System.Random rand = new System.Random();

    void Start()
    {
        InitTextureCube();

        GameObject[] listobjs = Resources.LoadAll<GameObject>("");

        // Control.level indexes the prefabs loaded from the root of Resources, so it must be below
        // their count.
        Blocks = Instantiate(listobjs[Control.level]);

        SetRandomPositions();

        // Integer division, so 11 children would give 5 matches.
        Control.control.matches = Blocks.transform.childCount / 2;
    }

    void InitTextureCube()
    {
        // A missing key reads as 0, which selects the second texture set; only mode 1 selects the
        // first. Setting mainTexture on these Material assets changes every renderer that shares
        // them.
        int gameMode = PlayerPrefs.GetInt("gamemode");

        if (gameMode == 1)
        {
            for (int i = 0; i < listMaterialBlock.Length; i++)
            {
                listMaterialBlock[i].mainTexture = listTextureVegateble[i];
            }
        }
        else
        {
            for (int i = 0; i < listMaterialBlock.Length; i++)
            {
                listMaterialBlock[i].mainTexture = listTexturePokemon[i];
            }
        }
    }

    void Update()
    {
        if (first)
        {
            Blocks.transform.Rotate(Vector3.up, -360f * Time.deltaTime);
        }

        // While shuffling, Blocks spins about its own up axis at 1800 degrees per second, which is
        // five turns a second.
        if (shuffle)
        {
            Blocks.transform.Rotate(Vector3.up, -1800f * Time.deltaTime);
        }
    }

    public void SetRandomPositions()
    {
        List<GameObject> list1 = new List<GameObject>();

        List<GameObject> list2 = new List<GameObject>();

        List<Transform> listtrans = new List<Transform>();

        // seting random list
        foreach (Transform child in Blocks.transform)
        {
            listtrans.Add(child);
        }
        // Sorting the children by random byte keys gives a random order; equal keys can occur,
        // since a byte has only 256 values.
        Transform[] children = listtrans.ToArray();
        byte[] keys = new byte[children.Length];
        rand.NextBytes(keys);
        System.Array.Sort(keys, children);

        // split array into two list
        for (int i = 0; i < children.Length / 2; i++)
        {
            // The first half goes to list1; the rest, including the extra child when the count is
            // odd, go to list2.
            list1.Add(children[i].gameObject);
        }
        for (int i = 0; i < children.Length; i++)
        {
            if (!list1.Contains(children[i].gameObject))
            {
                list2.Add(children[i].gameObject);
            }
        }

        RandomPositions(list1, list2);
    }

    ///  make random positions to perform charactor on board's first position
    void RandomPositions(List<GameObject> list1, List<GameObject> list2)
    {
        foreach (GameObject a in list1)
        {
            foreach (GameObject b in list2)
            {
                // Swaps the local positions of list1[i] and list2[i]: with shuffled [c,a,f,b,e,d]
                // the swaps are c-b, a-e and f-d, and a leftover last child of list2 keeps its
                // place.
                if (System.Array.IndexOf(list1.ToArray(), a) == System.Array.IndexOf(list2.ToArray(), b))
                {
                    Vector3 positionA = a.transform.localPosition;
                    Vector3 positionB = b.transform.localPosition;

                    a.transform.localPosition = positionB;
                    b.transform.localPosition = positionA;
                }
            }
        }
    }

    public void Hints()
    {
        if (Control.hint > 0)
        {
            sound.sd.PlayHintSd();

            // The coroutine runs up to its first wait before the next line, so the hint is
            // decremented and saved before GetHints can give it back.
            StartCoroutine(GetHints());

            Control.hint--;

            Control.control.SetHintText();

            PlayerPrefs.SetInt("hint", Control.hint);

            PlayerPrefs.Save();
        }
        else
        {
            Control.control.ShowHintStore(false);
        }
    }

    IEnumerator GetHints()
    {
        Control.control.DestroyHints();

        yield return new WaitForSeconds(0.3f);

        List<GameObject> hobjs = new List<GameObject>();

        if (Blocks.transform.childCount > 0)
        {
            foreach (Transform t1 in Blocks.transform)
            {
                foreach (Transform t2 in Blocks.transform)
                {
                    if (t1 != t2 && t1.GetComponent<Cube>().twoSidesOpen() && t2.GetComponent<Cube>().twoSidesOpen() && t1.tag == t2.tag)
                    {
                        hobjs.Add(t1.gameObject);
                        hobjs.Add(t2.gameObject);
                    }
                }
            }

            // With no open matching pair, as during the shuffle spin, the spent hint is given back.
            if (hobjs.Count == 0)
            {
                Control.hint++;
                Control.control.SetHintText();
                PlayerPrefs.SetInt("hint", Control.hint);
                PlayerPrefs.Save();
                yield break;
            }

            GameObject o1 = hobjs[0];
            // Each pair is in hobjs in both orders, so the loop below always sets o2.
            GameObject o2 = null;

            foreach (GameObject i in hobjs)
            {
                // o2 ends up as the last other object that shares o1's tag.
                if (i != o1 && i.tag == o1.tag)
                {
                    o2 = i;
                }
            }
            o1.GetComponent<Cube>().toggleHighlight(true);
            o2.GetComponent<Cube>().toggleHighlight(true);

            // The stars are parented to the highlighted blocks, so they move and spin with them.
            GameObject star1 = Instantiate(star, o1.transform);

            GameObject star2 = Instantiate(star, o2.transform);

            // The stars are registered after one frame; DestroyHints clears through this list.
            yield return new WaitForEndOfFrame();

            /// add gameobject to list for fast deleting
            Control.control.stars.Add(star1);
            Control.control.stars.Add(star2);
        }
    }

    public void CheckNoMatches()
    {
        List<GameObject> pairs = new List<GameObject>();

        if (Blocks.transform.childCount > 0)
        {
            foreach (Transform t1 in Blocks.transform)
            {
                foreach (Transform t2 in Blocks.transform)
                {
                    if (t1 != t2 && t1.GetComponent<Cube>().twoSidesOpen() && t2.GetComponent<Cube>().twoSidesOpen() && t1.tag == t2.tag)
                    {
                        pairs.Add(t1.gameObject);
                        pairs.Add(t2.gameObject);
                    }
                }
            }

            // Only an empty result matters, and an empty board never starts a shuffle.
            if (pairs.Count <= 0)
            {
                StartCoroutine(ShufflePositions());
            }
        }
    }

    /// <summary>
    /// Runs about 2.1 s. The spin starts at once, and the shuffle text shows after 0.3 s for 1.8 s.
    /// Then the spin stops and the children are scrambled again, with no recheck of the new layout
    /// here.
    /// </summary>
    IEnumerator ShufflePositions()
    {
        sound.sd.PlayShuffleSd();

        shuffle = true;

        yield return new WaitForSeconds(0.3f);

        Control.control.shuffleText.SetActive(true);

        yield return new WaitForSeconds(1.8f);

        Control.control.shuffleText.SetActive(false);

        shuffle = false;

        SetRandomPositions();
    }
}
