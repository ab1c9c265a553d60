/*
 * Drives a four-wheeled cart from two Sixense hand controllers each frame, and does nothing unless
 * both controllers are present and enabled. While any wheel is grounded, the left stick turns this
 * object toward the stick direction and the right stick counter-spins the wheels. With no wheel
 * grounded, both sticks add torque to this object's rigidbody to tilt it in the air. Start must
 * run first to cache the wheel colliders.
 */
using UnityEngine;

public class PlayerMotor : MonoBehaviour {
	public GameObject body;
	public GameObject leftWheelEmpty;
	public GameObject rightWheelEmpty;
	public GameObject frontLeftWheelEmpty;
	public GameObject frontRightWheelEmpty;
	public GameObject rearLeftWheelMesh;
	public GameObject rearRightWheelMesh;
	public GameObject frontRightWheelMesh;
	public GameObject frontLeftWheelMesh;
	private WheelCollider leftWheelCollider;
	private WheelCollider rightWheelCollider;
	private WheelCollider frontLeftWheelCollider;
	private WheelCollider frontRightWheelCollider;
	
	public float deadZone = 0.01f;
	public float wheelTorque = 10;
	public float brakeTorque = 10;
	public float steerSensitivity = 5;
	public float turnSpeed = 1;
	public float playerTurnSpeed = 0.1f;
	public float leanSpeed = 1;
	public float walkSpeed = 1;
	
	public Vector3 centerOfMass = new Vector3 (0, -3.0f, 0);
	
	// Use this for initialization
	void Start () {
		leftWheelCollider = leftWheelEmpty.GetComponent <WheelCollider>();
		rightWheelCollider = rightWheelEmpty.GetComponent <WheelCollider>();
		frontLeftWheelCollider = frontLeftWheelEmpty.GetComponent <WheelCollider>();
		frontRightWheelCollider = frontRightWheelEmpty.GetComponent <WheelCollider>();
		// The center of mass is set on the body's rigidbody, not on this object's.
		body.rigidbody.centerOfMass = centerOfMass;
	}
	
	void OnGUI(){
	}
	// Update is called once per frame
	void Update () {
		SixenseInput.Controller leftHand = SixenseInput.GetController (SixenseHands.LEFT);
		SixenseInput.Controller rightHand = SixenseInput.GetController (SixenseHands.RIGHT);

		if(leftHand != null && leftHand.Enabled && rightHand != null && rightHand.Enabled){
		float leftJoystickX = leftHand.JoystickX;
		float leftJoystickY = leftHand.JoystickY;
		
		float rightJoystickX = rightHand.JoystickX;
		float rightJoystickY = rightHand.JoystickY;
		Vector3 playerDirection = new Vector3(leftJoystickX,0,leftJoystickY);
		
		if(frontLeftWheelCollider.isGrounded || frontRightWheelCollider.isGrounded || leftWheelCollider.isGrounded || rightWheelCollider.isGrounded){
			// Requiring the left stick to be off-center also keeps LookRotation from receiving a
			// zero vector.
			if(leftJoystickX > deadZone || leftJoystickX < deadZone * -1f || leftJoystickY > deadZone || leftJoystickY < deadZone * -1){
			Quaternion playerRotation = Quaternion.LookRotation(playerDirection);
			// Each frame the rotation moves deltaTime*playerTurnSpeed of the remaining way, e.g.
			// 0.016*0.1 = 0.0016.
			transform.localRotation = Quaternion.Slerp(transform.localRotation, playerRotation, Time.deltaTime * playerTurnSpeed);
			}
		}
			// The left side gets +X*torque and the right side −X*torque, e.g. X=0.5 with
			// wheelTorque=10 gives 5 and −5. This check is not gated on grounding.
			if(rightJoystickX > deadZone || rightJoystickX < deadZone * -1f){
			leftWheelCollider.motorTorque = rightJoystickX * wheelTorque;
			rightWheelCollider.motorTorque = rightJoystickX * -wheelTorque;
			frontLeftWheelCollider.motorTorque = rightJoystickX * wheelTorque;
			frontRightWheelCollider.motorTorque = rightJoystickX * -wheelTorque;

			}
		
		
			// At exactly ±deadZone neither torque branch runs, so the previous torques remain.
			if(rightJoystickX < deadZone && rightJoystickX > deadZone * -1f){
			leftWheelCollider.motorTorque = 0;
			rightWheelCollider.motorTorque = 0;
			frontLeftWheelCollider.motorTorque = 0;
			frontRightWheelCollider.motorTorque = 0;			
			}
		
		//Tilt Cart When Body Mesh is not touching the ground.
		print (rightWheelCollider.rpm.ToString());
	
			if(!frontLeftWheelCollider.isGrounded && !frontRightWheelCollider.isGrounded && !leftWheelCollider.isGrounded && !rightWheelCollider.isGrounded){
			if(leftJoystickX < deadZone && leftJoystickX > deadZone * -1f && leftJoystickY < deadZone && leftJoystickY > deadZone * -1){
			// A centered left stick stops all spin outright.
			gameObject.rigidbody.angularVelocity = Vector3.zero;
			}

			
			//Tilt whole cart with analog input
			if(rightJoystickX > deadZone || rightJoystickX < deadZone * -1f){
			// VelocityChange ignores mass and adds rightX*turnSpeed of yaw every frame.
			gameObject.rigidbody.AddRelativeTorque(new Vector3 (0,rightJoystickX * turnSpeed,0),ForceMode.VelocityChange);
			
			}
			
			if(leftJoystickX > deadZone || leftJoystickX < deadZone * -1f || leftJoystickY > deadZone || leftJoystickY < deadZone * -1){
			// Stick Y pitches about local X, scaled by five, and X rolls about local Z with its
			// sign flipped. For example, Y=1 with leanSpeed=1 adds 5 per frame.
			gameObject.rigidbody.AddRelativeTorque(new Vector3 (leftJoystickY*leanSpeed*5, 0, leftJoystickX * leanSpeed * -1),ForceMode.VelocityChange);
				}
			}
		}
	}
}
