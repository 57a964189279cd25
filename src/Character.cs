/*
 * Drives the player body: input or autoplay triggers jumps, and collisions decide whether a
 * landing is perfect or fatal. A landing counts as perfect only when every contact normal points
 * straight up. Any other landing frees the body, knocks it away and reports the death to the game
 * controller and the view. Reset must run before play, since it freezes the body to vertical
 * motion and starts a short invincibility window that Update counts down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Character : MonoBehaviour
{
	public GameController m_gameController;
    public CharacterView m_characterView;
	public Rigidbody rigidBody;
	public Vector3 DefaultSpawnPosition = Vector3.zero;
	public bool m_bIsDead { get; private set; }

	public float m_ReactionForce = 2.5f;
	public float m_JumpForce = 5;

	private bool m_bIsOnGround;
	private bool m_bAutoplay;
	private bool m_bIsSetup;
	private VFXController m_vfxController;
	private float m_invincibleTime;
    private float jumpTime;

	public void Setup( GameController gameController, bool autoplay, VFXController vfxController )
	{
		// Autoplay can change on each call, but the wiring below runs only the first time.
		m_bAutoplay = autoplay;
		if(m_bIsSetup)
			return;

		m_bIsSetup = true;

		m_gameController = gameController;
		m_vfxController = vfxController;
		m_characterView.Setup(this, m_vfxController);
	}

	public void Hide()
	{
		m_bIsDead = true;
		m_characterView.gameObject.SetActive(false);
	}

	public void Reset()
	{
		Reset( DefaultSpawnPosition, null );
	}

	public void Reset(Vector3 spawnPosition, PetData petData)
	{
		m_invincibleTime = 0.25f;
		// Locking rotation and horizontal position leaves only vertical movement until a bad
		// landing clears these constraints.
		rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		this.gameObject.transform.position = spawnPosition;
		this.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
		this.m_bIsDead = false;
		m_characterView.gameObject.SetActive(true);
		m_characterView.Reset();

		if (petData == null)
		{
			// Create a default petData
			petData = new PetData("pet_soupy", "soupy", 3, 0, 2, 0, 14, 0, 1, 1, "#fdff33");
		}

		if (petData != null)
		{
			m_characterView.CharacterGenerator.SetPet(petData.bodyIndex, petData.earIndex, petData.eyeIndex, petData.mouthIndex,
						petData.colorIndex, petData.materialIndex, petData.colorHex);
		}
	}

	public void Pause( bool pause )
	{
		rigidBody.isKinematic = pause;
	}

	public void OnCollisionEnter( Collision collision )
	{
        // Contacts during the 0.25 second window after Reset are ignored, so the touch at spawn
        // can't kill the character.
        if (m_bIsDead || m_invincibleTime > 0)
        {
            return;
        }

        m_bIsOnGround = true;
        jumpTime = 0;
		bool perfect = true;

		foreach (ContactPoint contact in collision.contacts)
		{
			if (contact.normal != Vector3.up)
			{
				perfect = false;
				break;
			}
		}

		if (!perfect && !m_bIsDead)
		{
			rigidBody.constraints = RigidbodyConstraints.None;
			// The push runs from the collider's centre toward the character, so a side hit knocks
			// it outward.
			Vector3 ReactionVector = this.gameObject.transform.position - collision.collider.gameObject.transform.position;
            ReactionVector.Normalize();
			rigidBody.AddForce(ReactionVector*m_ReactionForce, ForceMode.Impulse);
		}

		StackBlock sb = collision.collider.gameObject.transform.parent.GetComponent<StackBlock>();
		// The wasTouched check keeps each block from being scored twice.
		if (sb != null && !this.m_bIsDead && !sb.wasTouched)
		{
            sb.OnCharacterTouched(perfect);
			m_gameController.OnCharacterLand(perfect);
		}

		bool bCharacterDied = false;

		if (!perfect)
		{
			bCharacterDied = true;
        }

		if (!bCharacterDied)
        {
            m_gameController.m_AudioManager.Play(AudioManager.AudioTrigger.Land);
        }
        else
        {
            m_gameController.m_AudioManager.Play(AudioManager.AudioTrigger.Dead);
            m_gameController.OnCharacterDied();
            m_characterView.OnCharacterDied();
        }
        m_bIsDead = bCharacterDied;
	}

	public void OnLand(bool perfect)
	{
		m_characterView.OnLand(perfect);
	}

	public void OnBlockSpawned( StackBlock block )
	{
		m_characterView.OnBlockSpawned( block );
	}

	public bool Jump()
	{
		// Only a collision sets the grounded flag, so the character can't jump again in mid-air.
		if (!m_bIsOnGround)
		{
			return false;
		}

		float jumpPitch = UnityEngine.Random.Range(0.9f, 1.1f);
		m_gameController.m_AudioManager.Play(AudioManager.AudioTrigger.Jump, jumpPitch);
		rigidBody.AddForce(m_JumpForce * Vector3.up, ForceMode.Impulse ); 
		m_bIsOnGround = false;
		m_characterView.OnJump();
		m_gameController.OnJump();
		return true;
	}

	private void Update()
	{
		if (m_invincibleTime > 0)
		{
			m_invincibleTime -= Time.deltaTime;
		}

		// In autoplay, jumping is left to other callers. Taps on UI elements don't cause a jump.
		if( !m_bAutoplay && DidTouchWorld() && m_gameController.gameActive)
		{
			Jump();
		}

        // jumpTime grows only while the character is airborne, and the next landing zeroes it.
        if (!m_bIsOnGround)
            jumpTime += Time.deltaTime;
        // Store the logical velocity, for animation purposes
        m_characterView.LogicalVelocity = rigidBody.velocity;
	}

	private bool DidTouchWorld()
	{
		return Input.GetMouseButtonDown(0) && !IsPointerOverGameObject();
	}

	public bool IsPointerOverGameObject()
	{
		EventSystem eventSystem = EventSystem.current;

		//check mouse
		if (eventSystem.IsPointerOverGameObject())
		{
			return true;
		}

		//check touch
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			if (eventSystem.IsPointerOverGameObject(Input.touches[0].fingerId))
			{
				return true;
			}
		}

		return false;
	}
}
