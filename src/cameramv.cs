using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cameramv : MonoBehaviour {

    GameObject Blocks;
	public bool flag;
	Vector3 target_position;
	public float distance;
	Vector3 hit_position = Vector3.zero;
	Vector3 current_position = Vector3.zero;
	Vector3 camera_position = Vector3.zero;
	public float speed = 5000.0f;

    /// <summary>
    /// Blocks is read only after the first frame ends, so it is taken once the other components'
    /// Start calls have run.
    /// </summary>
    private IEnumerator Start() {
        yield return new WaitForEndOfFrame();
        Blocks = GetComponent<Util>().Blocks;
    }

    void LateUpdate (){

        if (Input.GetMouseButtonDown(0)){
			hit_position = Input.mousePosition;
			camera_position = transform.position;
		}

		if (Input.GetMouseButton(0)){
			current_position = Input.mousePosition;
			LeftMouseDrag();
			flag = true;
		}

		if (flag){
			// The camera orbits only after the drag has moved more than 2 world units from the
			// press point; smaller drags leave it still. Blocks is unset until the first frame ends.
			if (distance > 2.0f && Blocks){
                transform.RotateAround(Blocks.transform.position, Vector3.up, Input.GetAxis("Mouse X") * speed);
			}
			if (transform.position == target_position){
				flag = false;
			}
		}

		if (Input.GetMouseButtonUp(0)){
			flag = false;
		}
		
	}

	void LeftMouseDrag (){
		// The camera height at press time is used as the depth for both screen-to-world
		// conversions.
		current_position.z = hit_position.z = camera_position.y;

		Vector3 direction = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);

		// The offset is inverted so the target moves opposite to the drag.
		direction *= -1;
		target_position = camera_position + direction;

		distance = Vector3.Distance(camera_position, target_position);
	}

}
