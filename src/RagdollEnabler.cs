/*
 * Turns a character's eleven body-part objects into a jointed ragdoll and back. EnableRagdoll
 * first gives each part a rigidbody, then hinges each part to its neighbour toward the hip: head
 * to chest, chest to hip, lower limb to upper, upper arm to chest, upper leg to hip.
 * DisableRagdoll destroys those hinges and then the rigidbodies. Masses and hinge angle limits
 * come from the inspector fields.
 */
using UnityEngine;

public class RagdollEnabler : MonoBehaviour {
	public GameObject head;
	public GameObject chest;
	public GameObject hip;
	public GameObject rightArmUpper;
	public GameObject rightArmLower;
	public GameObject leftArmUpper;
	public GameObject leftArmLower;
	public GameObject rightLegUpper;
	public GameObject rightLegLower;
	public GameObject leftLegUpper;
	public GameObject leftLegLower;
	public bool ragdollEnabled = false;
	public float headMass = 1;
	public float chestMass = 1;
	public float hipMass = 1;
	public float limbMass = 0.5F;
	public float headAngleLimit = 20;
	public float bodyAngleLimit = 20;
	public float limbAngleLimit = 20;
	
	/// <summary>
	/// The hinge axis is the diagonal (1,1,1). Only the upper limit is set, and useLimits turns it
	/// on.
	/// </summary>
	private void CreateJoint(GameObject jointObject, GameObject attachedBody, float angle)
	{
		// A HingeJoint requires a Rigidbody; CreateRigidBody has already added one, so the
		// configured mass is kept.
		HingeJoint joint = jointObject.AddComponent<HingeJoint>();
		// connectedBody needs the other part's rigidbody, which is why EnableRagdoll creates every
		// body before any joint.
		joint.connectedBody = attachedBody.GetComponent<Rigidbody>();
		joint.axis = new Vector3(1,1,1);
		JointLimits temp = joint.limits;
		temp.max = angle;
		joint.limits = temp;
		joint.useLimits = true;
	}
	private void CreateRigidBody(GameObject bodyObject, float mass){
		// An existing rigidbody keeps its own mass; the given mass applies only to one added here.
		if(bodyObject.GetComponent<Rigidbody>() == null){
			Rigidbody rb = bodyObject.AddComponent<Rigidbody>();
			rb.mass = mass;
		}
	}

	public void EnableRagdoll()
	{
		// No check for existing hinges, so a second call adds another hinge on each part.
		ragdollEnabled = true;
		CreateRigidBody(head, headMass);
		CreateRigidBody(chest, chestMass);
		CreateRigidBody(hip, hipMass);
		CreateRigidBody(rightArmLower, limbMass);
		CreateRigidBody(rightArmUpper, limbMass);
		CreateRigidBody(leftArmLower, limbMass);
		CreateRigidBody(leftArmUpper, limbMass);
		CreateRigidBody(rightLegLower, limbMass);
		CreateRigidBody(rightLegUpper, limbMass);
		CreateRigidBody(leftLegLower, limbMass);
		CreateRigidBody(leftLegUpper, limbMass);
		
		// The hip gets no joint of its own; ten joints link the eleven bodies with the hip as
		// root.
		CreateJoint(head, chest, headAngleLimit);
		CreateJoint(chest, hip, bodyAngleLimit);
		CreateJoint(rightArmLower, rightArmUpper, limbAngleLimit);
		CreateJoint(rightArmUpper, chest, limbAngleLimit);
		CreateJoint(leftArmLower, leftArmUpper, limbAngleLimit);
		CreateJoint(leftArmUpper, chest, limbAngleLimit);
		CreateJoint(rightLegLower, rightLegUpper, limbAngleLimit);
		CreateJoint(rightLegUpper, hip, limbAngleLimit);
		CreateJoint(leftLegLower, leftLegUpper, limbAngleLimit);
		CreateJoint(leftLegUpper, hip, limbAngleLimit);
		
	}
	public void DisableRagdoll(CharacterController noCollideController)
	{
		ragdollEnabled = false;
		// Destroy takes effect at the end of the frame, so these components still exist for the
		// rest of it; GetComponent removes one hinge per part.
		HingeJoint hj = head.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = chest.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = rightArmLower.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = rightArmUpper.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = leftArmLower.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = leftArmUpper.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = rightLegLower.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = rightLegUpper.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = leftLegLower.GetComponent<HingeJoint>();
		Destroy(hj);
		hj = leftLegUpper.GetComponent<HingeJoint>();
		Destroy(hj);
		// Every part's rigidbody is removed, including any that existed before EnableRagdoll.
		Rigidbody rb = head.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = chest.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = hip.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = rightArmLower.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = rightArmUpper.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = leftArmLower.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = leftArmUpper.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = rightLegLower.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = rightLegUpper.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = leftLegLower.GetComponent<Rigidbody>();
		Destroy(rb);
		rb = leftLegUpper.GetComponent<Rigidbody>();
		Destroy(rb);
	}
}
