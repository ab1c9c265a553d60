/*
 * Drives a four-wheeled vehicle from two Sixense controllers on every physics step. Start caches
 * the WheelCollider of each of the four wheel objects, so every one of them must carry one before
 * the first FixedUpdate runs. With both controllers enabled, the left stick steers the front
 * wheels and right-controller buttons set motor and brake torque. When all four wheels are
 * grounded, the right stick turns the vehicle by driving its two sides in opposite directions;
 * when none are grounded, the body instead gets stabilizing, yaw and lean torques. Each step ends
 * by spinning the wheel meshes from their colliders' rpm.
 */
using UnityEngine;

public class WheelMotor : MonoBehaviour
{
	public GameObject leftWheelEmpty;
	public GameObject rightWheelEmpty;
	public GameObject frontLeftWheelEmpty;
	public GameObject frontRightWheelEmpty;
	
	public GameObject rearLeftWheelMesh;
	public GameObject rearRightWheelMesh;
	public GameObject frontRightWheelMesh;
	public GameObject frontLeftWheelMeshL;
	
	/// <summary>
	/// A stick axis counts as centred when it lies between -deadZone and +deadZone; every input
	/// test below compares against both bounds.
	/// </summary>
	public float deadZone = 0.01f;
	public float wheelTorque = 100.0f;
	public float brakeTorque = 500.0f;
	public float steerSensitivity = 4f;
	public float turnSpeed = 1f;
	public float leanSpeedX = 0.04f;
	public float leanSpeedZ = 0.04f;
	public float stSpeed = 1f;
	public float stability = .5f;
	
	private WheelCollider leftWheelCollider;
	private WheelCollider rightWheelCollider;
	private WheelCollider frontLeftWheelCollider;
	private WheelCollider frontRightWheelCollider;
	
	void Start ()
	{
		// The colliders found through leftWheelEmpty and rightWheelEmpty drive the rear meshes;
		// the mesh objects are only rotated for display and never drive physics.
		this.leftWheelCollider = this.leftWheelEmpty.GetComponent<WheelCollider>();
		this.rightWheelCollider = this.rightWheelEmpty.GetComponent<WheelCollider>();
		this.frontLeftWheelCollider = this.frontLeftWheelEmpty.GetComponent<WheelCollider>();
		this.frontRightWheelCollider = this.frontRightWheelEmpty.GetComponent<WheelCollider>();
	}
	
	void OnGUI()
	{
	}
	
	/// <summary>
	/// Predicts the tilt after the current angular velocity acts for stability / stSpeed seconds,
	/// then crosses the predicted up with world up to get a restoring axis; only X and Z are
	/// applied, so yaw is left alone. Example: a spin of 1 rad/s with stability 0.5 and stSpeed 1
	/// looks 28.6 degrees ahead. stSpeed divides the angle, so it must be nonzero.
	/// </summary>
	void Stabilize( GameObject go )
	{
	    Quaternion predictedSpin = Quaternion.AngleAxis( go.rigidbody.angularVelocity.magnitude * Mathf.Rad2Deg * stability / stSpeed, go.rigidbody.angularVelocity);
	    Vector3 torqueVector = Vector3.Cross(predictedSpin * go.transform.up, Vector3.up);
	    go.rigidbody.AddTorque(new Vector3(torqueVector.x * stSpeed, 0f, torqueVector.z * stSpeed), ForceMode.VelocityChange);
	}
	
	void FixedUpdate ()
	{
		SixenseInput.Controller leftController = SixenseInput.GetController(SixenseHands.LEFT);
		SixenseInput.Controller rightController = SixenseInput.GetController(SixenseHands.RIGHT);
	    // Unless both controllers are present and enabled, nothing in this step runs, including
	    // mesh animation, and the torques last set on the colliders stay in effect.
	    if( leftController != null && leftController.Enabled && rightController != null && rightController.Enabled ) {
			
		    float leftHorizontalInput	= leftController.JoystickX;
		    float leftVerticalInput 	= leftController.JoystickY;
			
			float rightHorizontalInput	= rightController.JoystickX;
		    float rightVerticalInput 	= rightController.JoystickY;
	
			// Steering updates when either axis leaves the dead zone, but only X sets the angle,
			// and the angle is never reset, so the wheels keep their last angle once the stick is
			// centred. Example: X = 0.5 with steerSensitivity 4 gives 2 degrees on both front
			// wheels.
			if(leftHorizontalInput > deadZone || leftHorizontalInput < deadZone * -1 || leftVerticalInput > deadZone || leftVerticalInput < deadZone * -1)
			{
				this.frontLeftWheelCollider.steerAngle = leftHorizontalInput * steerSensitivity;
				this.frontRightWheelCollider.steerAngle = leftHorizontalInput * steerSensitivity;
			}
			if(rightController.GetButton(SixenseButtons.ONE))
			{
			    // Give some rotation to the wheel.
				this.leftWheelCollider.motorTorque = this.wheelTorque;
			    this.rightWheelCollider.motorTorque = this.wheelTorque;
				this.frontLeftWheelCollider.motorTorque = this.wheelTorque;
			    this.frontRightWheelCollider.motorTorque = this.wheelTorque;
			}
			// THREE drives backward, but the repeated ONE block below runs after this one, so
			// holding ONE and THREE together gives forward torque.
			if(rightController.GetButton(SixenseButtons.THREE))
			{
			    this.leftWheelCollider.motorTorque = -this.wheelTorque;
			    this.rightWheelCollider.motorTorque = -this.wheelTorque;
				this.frontLeftWheelCollider.motorTorque = -this.wheelTorque;
				this.frontRightWheelCollider.motorTorque = -this.wheelTorque;
			}
			// Braking is all or nothing: full brakeTorque while TWO is held and zero otherwise;
			// motor torque is not cleared while braking.
			if(rightController.GetButton(SixenseButtons.TWO))
			{
			    this.leftWheelCollider.brakeTorque = this.brakeTorque;
			    this.rightWheelCollider.brakeTorque = this.brakeTorque;
			    this.frontLeftWheelCollider.brakeTorque = this.brakeTorque;
			    this.frontRightWheelCollider.brakeTorque = this.brakeTorque;
			}
			if(!rightController.GetButton(SixenseButtons.TWO))
			{
			    this.leftWheelCollider.brakeTorque = 0f;
			    this.rightWheelCollider.brakeTorque = 0f;
			    this.frontLeftWheelCollider.brakeTorque = 0f;
			    this.frontRightWheelCollider.brakeTorque = 0f;
			}
			// With neither drive button held, motor torque drops to zero so the wheels coast.
			if(!rightController.GetButton(SixenseButtons.ONE) && !rightController.GetButton(SixenseButtons.THREE))
			{
				this.leftWheelCollider.motorTorque = 0.0f;
			    this.rightWheelCollider.motorTorque = 0.0f;
				this.frontLeftWheelCollider.motorTorque = 0.0f;
			    this.frontRightWheelCollider.motorTorque = 0.0f;
			}
			if(rightController.GetButton(SixenseButtons.ONE))
			{
			    this.leftWheelCollider.motorTorque = this.wheelTorque;
			    this.rightWheelCollider.motorTorque = this.wheelTorque;
				this.frontLeftWheelCollider.motorTorque = this.wheelTorque;
			    this.frontRightWheelCollider.motorTorque = this.wheelTorque;
			}
			
			
				// This runs after the button handling, so right-stick turning overrides button
				// torque for this step. The rear wheels get input × turnSpeed and the front wheels
				// get input × wheelTorque, with opposite signs on each side. Example with the
				// default values: X = 0.5 gives ±0.5 at the rear and ±50 at the front.
				if (this.frontLeftWheelCollider.isGrounded && this.frontRightWheelCollider.isGrounded && this.leftWheelCollider.isGrounded && this.rightWheelCollider.isGrounded)
				{
					if(rightHorizontalInput > deadZone || rightHorizontalInput < deadZone * -1)
					{
						this.leftWheelCollider.motorTorque = rightHorizontalInput * turnSpeed;
						this.rightWheelCollider.motorTorque = rightHorizontalInput * turnSpeed * -1;
						this.frontLeftWheelCollider.motorTorque = rightHorizontalInput * wheelTorque;
						this.frontRightWheelCollider.motorTorque = rightHorizontalInput * wheelTorque * -1;
					}
				}
			
				// Air control applies only when no wheel is grounded; with one to three wheels
				// grounded, neither this branch nor the turning branch runs.
				if (!this.frontLeftWheelCollider.isGrounded && !this.frontRightWheelCollider.isGrounded && !this.leftWheelCollider.isGrounded && !this.rightWheelCollider.isGrounded)
				{
					// Self-righting runs only while the left stick is centred, so it does not
					// fight a lean the player is asking for.
					if (leftHorizontalInput < deadZone && leftHorizontalInput > deadZone * -1 && leftVerticalInput < deadZone && leftVerticalInput > deadZone * -1)
					{
						Stabilize(this.gameObject);
					}
					if(rightHorizontalInput > deadZone || rightHorizontalInput < deadZone * -1)
					{
						// Yaw is added about the body's own up axis, directly to angular velocity,
						// on every step the stick is held.
						this.gameObject.rigidbody.AddRelativeTorque(new Vector3(0, (rightHorizontalInput * turnSpeed), 0), ForceMode.VelocityChange);
					}
					// Example: stick X = 0.5 and Y = 0 with the default leanSpeedZ gives a torque
					// of (0, 0, -0.02).
					if(leftHorizontalInput > deadZone || leftHorizontalInput < deadZone * -1 || leftVerticalInput > deadZone || leftVerticalInput < deadZone * -1)
					{
						// Make the board lean to either side:
						this.gameObject.rigidbody.AddRelativeTorque(new Vector3(leftVerticalInput * leanSpeedX, 0, leftHorizontalInput * leanSpeedZ * -1), ForceMode.VelocityChange); // NOTE: X VALUE IS DRIVING VERTICAL, Z VALUE IS DRIVING HORIZONTAL...
					}
				}
			
		    // Animate the front wheel meshes.
		    this.frontLeftWheelMeshL.transform.Rotate(0.0f, this.frontLeftWheelCollider.rpm * -6.0f * Time.deltaTime, 0.0f);
		    // rpm × 6 is degrees per second (360 / 60), and multiplying by Time.deltaTime gives
		    // this step's degrees; e.g. 100 rpm over 0.02 s turns 12 degrees, applied with the
		    // sign reversed about local Y.
		    this.frontRightWheelMesh.transform.Rotate(0.0f, this.frontRightWheelCollider.rpm * -6.0f * Time.deltaTime, 0.0f);
		    
		    // Animate the rear wheel meshes.
		    this.rearLeftWheelMesh.transform.Rotate(0.0f, this.leftWheelCollider.rpm * -6.0f * Time.deltaTime, 0.0f);
		    this.rearRightWheelMesh.transform.Rotate(0.0f, this.rightWheelCollider.rpm * -6.0f * Time.deltaTime, 0.0f);
	    }
	}
}
