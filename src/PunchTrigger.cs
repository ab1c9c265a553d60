/*
 * A hand-mounted swatter collider, switched on and off by swatterEnabled, that punches whatever it
 * touches. Update records how far it moved since the last frame. That displacement is the swing
 * direction, and its square is the swing speed compared with shellBreakSpeed. On trigger contact
 * it hits bummer bones, cit shells and shell collectables. Tuning values come from a TextLoader on
 * the grandparent object.
 */
using UnityEngine;

public class PunchTrigger : MonoBehaviour {
	private RopeShot2 parentHandInfo;
	public GameObject ropeAttacher;
	public bool swatterEnabled;
	private bool swatterPreviouslyEnabled;
	private Vector3 lastPosition = Vector3.zero;
	public float swingSpeed;
	private Vector3 direction = Vector3.zero;
	public float shellPunchForce = 100;
	public float shellBreakSpeed = 0.015F;
	public AudioClipPlayer audioClipPlayer;
	public ParticleSystem swatterParticles;
	// Use this for initialization
	void Start () {
		// Contacts with the parent hand and the rope attacher are ignored, so the swatter does not
		// strike its own rig.
		Physics.IgnoreCollision(collider, transform.parent.collider);
		parentHandInfo = transform.parent.gameObject.GetComponent<RopeShot2>();
		Physics.IgnoreCollision(gameObject.collider, transform.parent.gameObject.collider, true);
		Physics.IgnoreCollision(gameObject.collider, ropeAttacher.collider, true);
        swatterParticles.Stop();
        // Settings 8 and 9 replace punch force and break speed.
        TextLoader tl = transform.parent.transform.parent.gameObject.GetComponent<TextLoader>();
        shellPunchForce = tl.settings[8].settingFloat;
        shellBreakSpeed = tl.settings[9].settingFloat;
	}
	void Update () {
		// This is world displacement per frame, so it grows with frame time; on the first frame it
		// is measured from the origin.
		direction = transform.position - lastPosition;
		lastPosition = transform.position;
		// Runs only on the frame swatterEnabled changes, so the sound and particles start once,
		// not every frame.
		if (!swatterPreviouslyEnabled && swatterEnabled)
		{
			collider.isTrigger = true;
			collider.enabled = true;
			swatterParticles.Play();
			audioClipPlayer.PlayClip(0, true, 0.4f);
		}
		if (swatterPreviouslyEnabled && !swatterEnabled)
		{
			collider.enabled = false;
			collider.isTrigger=false;
			swatterParticles.Stop();
			audioClipPlayer.audioSource.Stop();
		}
		swatterPreviouslyEnabled = swatterEnabled;
	}
	
	private void HitShell(GameObject hitObject, CitShell shell){
		// A shell without a rigidbody gets one on each half, joined by a FixedJoint that breaks at
		// shellOpenForce.
		if (hitObject.rigidbody == null){
			print ("Hit shell, created RB");
			swingSpeed = direction.sqrMagnitude;
			shell.rightShell.AddComponent<Rigidbody>();
			shell.leftShell.AddComponent<Rigidbody>();
			FixedJoint fj = shell.rightShell.AddComponent<FixedJoint>();
			fj.connectedBody = shell.leftShell.GetComponent<Rigidbody>();
			fj.breakForce = shell.shellOpenForce;
		}
		swingSpeed = direction.sqrMagnitude;
		print ("Hit shell, had RB"+swingSpeed+hitObject.rigidbody);
		hitObject.rigidbody.AddForceAtPosition(direction*shellPunchForce, transform.position, ForceMode.VelocityChange);
		// The comparison is in squared units: moving 0.15 per frame gives 0.0225, which passes a
		// threshold of 0.015.
		if(swingSpeed >= shellBreakSpeed){
			// After the tag change the halves no longer match the CitShell branch, and BreakShell
			// receives half the punch vector.
			shell.rightShell.tag = "CitShellBroken";
			shell.leftShell.tag = "CitShellBroken";
			StartCoroutine(shell.BreakShell(direction*shellPunchForce/2));
		}
	}
	
	private void HitCollectable(GameObject hitObject){
		swingSpeed = direction.sqrMagnitude;
		hitObject.rigidbody.AddForceAtPosition(direction*shellPunchForce, transform.position, ForceMode.VelocityChange);
		if(swingSpeed >= shellBreakSpeed){
			CitShellCollectable collectable = hitObject.gameObject.GetComponent<CitShellCollectable>();
			// Gravity is switched off before collection starts; the coroutine receives the
			// grandparent's rotation.
			hitObject.rigidbody.useGravity = false;
			StartCoroutine(collectable.Collected(transform.parent.transform.parent.transform.rotation));
		}
	}
	
	void OnTriggerEnter(Collider collision) {
		if (swatterEnabled){
			// Bone hits go to the owning BummerAI with the hand and the struck bone; unlike the
			// shell branches, this one does not return.
			if(collision.gameObject.tag =="BummerBone"){
				BummerBone boneInfo = collision.gameObject.GetComponent<BummerBone>();
				BummerAI bummer = boneInfo.bummerInfo;
				bummer.Punched(transform.parent.gameObject, collision.gameObject);
			}
			if(collision.gameObject.tag == "CitShell"){
				CitShell shell = collision.gameObject.transform.parent.gameObject.GetComponent<CitShell>();
				// Broken shells get no punch, but the return still skips the collectable check.
				if (shell.broken == false){
                    HitShell(collision.gameObject, shell);
				}
				return;
			}
			if(collision.gameObject.tag == "CitShellCollectable"){
				HitCollectable(collision.gameObject);
				return;
			}
		}
	}
}
