/*
 * Free-look camera: mouse axes accumulate yaw and pitch, with pitch clamped to ±90 degrees; the
 * Vertical and Horizontal axes move it along its facing, and its height is held between stopBot
 * and stopTop.
 */
using UnityEngine;

public class flyCamera : MonoBehaviour {
	public float rotationX, rotationY, lookSpeed = 5.0f, moveSpeed = 1.0f, stopBot = 9, stopTop = 50;
	void Start () {
	}

	void Update () {      
		rotationX += Input.GetAxis("Mouse X") * lookSpeed;
		rotationY += Input.GetAxis("Mouse Y") * lookSpeed;

		rotationY = Mathf.Clamp(rotationY, -90, 90);

		transform.localRotation  = Quaternion.AngleAxis(rotationX,  Vector3.up);
		transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);

		transform.position += transform.forward * moveSpeed * Input.GetAxis("Vertical");
		transform.position += transform.right   * moveSpeed * Input.GetAxis("Horizontal");

		// Example: with stopBot 9, a position at y = 7 is set back to y = 9.
		if(	transform.position.y < stopBot) {
			transform.position = new Vector3(transform.position.x, stopBot, transform.position.z);
		}

		if(	transform.position.y > stopTop) {
			transform.position = new Vector3(transform.position.x, stopTop, transform.position.z);
		}
	}
}
