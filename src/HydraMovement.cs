/*
 * Drives a two-wheeled rigidbody from two motion controllers. The left stick pushes the body and
 * turns the wheel assembly, with walkSpeed on the ground and airSpeed in the air. The right stick
 * yaws the whole body, button one jumps when a wheel touches ground, and both wheels brake when
 * the sticks rest. Start applies physics setup and then loads tuning values from TextLoader.
 * Update runs the input every frame, skipped entirely while the menu is open.
 */
using UnityEngine;

public class HydraMovement : MonoBehaviour {
	public WheelCollider leftWheelCollider;
	public WheelCollider rightWheelCollider;
	public AudioClipPlayer audioClipPlayer;
	public GameObject wheelAttachment;
	public GameObject leftWheelMesh;
	public GameObject rightWheelMesh;
    public CozMainMenu mainMenu;

 	public float walkSpeed = 20F;
    public float jumpSpeed = 10F;
    public float airSpeed = 2F;
    public float turnSpeed = 210F;
    public float leanSpeed = 1F;
	public float deadZone = 0.05F;
	public float stability = 1F;
    public float stSpeed = 0.7F;
    public float brakeTorque = 200f;
    public float maxAngularVelocity = 1f;
    public float wheelsRotateTime = 1f;
    public Vector3 centerOfMass = new Vector3(0, -2, 0);
	// Use this for initialization
	void Start () {
		gameObject.rigidbody.centerOfMass = centerOfMass;
		gameObject.rigidbody.SetMaxAngularVelocity(maxAngularVelocity);

        // Settings are read by fixed index: 0 walk, 1 jump, 2 air, 3 turn, 4 brake, 11 dead zone;
        // a shorter list throws an out-of-range error here.
        TextLoader tl = gameObject.GetComponent<TextLoader>();
        walkSpeed = tl.settings[0].settingFloat;
        jumpSpeed = tl.settings[1].settingFloat;
        airSpeed = tl.settings[2].settingFloat;
        turnSpeed = tl.settings[3].settingFloat;
        brakeTorque = tl.settings[4].settingFloat;
        deadZone = tl.settings[11].settingFloat;
	}
	
	private void Stabilize(GameObject go){
		Vector3 predictedUp =Quaternion.AngleAxis(go.rigidbody.angularVelocity.magnitude * Mathf.Rad2Deg * stability / stSpeed, go.rigidbody.angularVelocity ) * go.transform.up;
		Vector3 cross =  Vector3.Cross(predictedUp,Vector3.up);
		go.rigidbody.AddTorque(new Vector3(cross.x*stSpeed, 0, cross.z*stSpeed),ForceMode.VelocityChange);
	}
	
	// Update is called once per frame
	void Update () {
	    // This return comes first, so with the menu open even the wheel meshes stop spinning.
	    if(mainMenu.inMenu){return;}
		SixenseInput.Controller leftController = SixenseInput.GetController (SixenseHands.LEFT);
		SixenseInput.Controller rightController = SixenseInput.GetController (SixenseHands.RIGHT);
        // Both controllers must be present and enabled; otherwise only the wheel-mesh spin at the
        // end runs.
        if (leftController != null && leftController.Enabled && rightController != null && rightController.Enabled)
        {
            float h = leftController.JoystickX;
            float v = leftController.JoystickY;
            float r = rightController.JoystickX;
            float s = rightController.JoystickY;
            Vector3 forward;
            // Stick X maps to local X and stick Y to local Z, so pushing straight up gives
            // (0,0,1), body-forward.
            forward = new Vector3(h, 0, v);
            if (rightController.GetButtonDown(SixenseButtons.ONE))
            {
                // The impulse goes along local up; pitch is reset to 1 because the rolling sound
                // below changes it.
                if (leftWheelCollider.isGrounded || rightWheelCollider.isGrounded)
                {
                    gameObject.rigidbody.AddRelativeForce(new Vector3(0, jumpSpeed, 0), ForceMode.Impulse);
                    audioClipPlayer.audioSource.pitch = 1;
                    audioClipPlayer.PlayClip(1, false, 1.0f);
                }
            }

            if (leftWheelCollider.isGrounded || rightWheelCollider.isGrounded)
            {
                if (rightWheelCollider.rpm > 0 || leftWheelCollider.rpm > 0)
                {
                    // The looped roll clip's pitch tracks the right wheel only: 200 rpm gives 0.8
                    // + 200/1000 = 1.0.
                    audioClipPlayer.PlayClip(0, true, 0.15f);
                    audioClipPlayer.audioSource.pitch = 0.8f + rightWheelCollider.rpm/1000;
                }
                else
                {
                    audioClipPlayer.audioSource.Stop();
                }

                // The dead zone is a band per axis: with 0.05, h = 0.04 and v = -0.03 count as
                // idle, while h = -0.06 counts as input.
                if (h > deadZone || h < deadZone * -1 || v > deadZone || v < deadZone * -1)
                {
                    // Brakes are released here because idle frames set them below.
                    rightWheelCollider.brakeTorque = 0;
                    leftWheelCollider.brakeTorque = 0;
                    // Each frame the attachment covers wheelsRotateTime × deltaTime of the
                    // remaining turn, e.g. 1 × 0.016 is about 1.6%.
                    wheelAttachment.transform.localRotation = Quaternion.Slerp(wheelAttachment.transform.localRotation, 
                        Quaternion.LookRotation(forward), wheelsRotateTime * Time.deltaTime); 
                    // VelocityChange ignores mass; scaling by deltaTime makes the added speed
                    // accrue per second rather than per frame.
                    gameObject.rigidbody.AddRelativeForce(forward * walkSpeed * Time.deltaTime, ForceMode.VelocityChange);  
                }
            }
            else
            {
                audioClipPlayer.audioSource.Stop();
            }

            // Airborne input only pushes and turns the wheels; brake torque is left as it was.
            if (!leftWheelCollider.isGrounded && !rightWheelCollider.isGrounded)
            {
                if (h > deadZone || h < deadZone * -1 || v > deadZone || v < deadZone * -1)
                {
                    wheelAttachment.transform.localRotation = Quaternion.Slerp(wheelAttachment.transform.localRotation,
                        Quaternion.LookRotation(forward), wheelsRotateTime * Time.deltaTime);
                    gameObject.rigidbody.AddRelativeForce(forward * airSpeed * Time.deltaTime, ForceMode.VelocityChange);
                }
            }

            // Either right-stick axis opens this branch, but only r turns: r = 0.5 with turnSpeed
            // 210 yaws 105 degrees that frame.
            if (r > deadZone || r < deadZone * -1 || s > deadZone || s < deadZone * -1)
            {
                gameObject.transform.Rotate(new Vector3(0, r * turnSpeed, 0));
            }

            // Brakes lock only when both wheels are grounded and r, h and v all sit inside the
            // dead zone; s is not checked.
            if (r < deadZone && r > deadZone * -1 && h < deadZone && h > deadZone * -1 && v < deadZone && v > deadZone * -1
                && leftWheelCollider.isGrounded && rightWheelCollider.isGrounded)
            {
                rightWheelCollider.brakeTorque = brakeTorque;
                leftWheelCollider.brakeTorque = brakeTorque;
            }
        }
        // rpm × 6 gives degrees per second (360 / 60), e.g. 100 rpm is 600°/s. Each mesh follows
        // its own collider.
        leftWheelMesh.transform.Rotate((leftWheelCollider.rpm * 6) * Time.deltaTime, 0, 0);
        rightWheelMesh.transform.Rotate((rightWheelCollider.rpm * 6) * Time.deltaTime, 0, 0);
	}
}
