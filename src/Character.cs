/*
 * Plays one character, driven either by keys or by the level. AI characters hit the level's player
 * once per HIT_INTERVAL while within REACH; the human moves sideways, jumps under fixed gravity
 * back down to the height where it started, and hits every AI character under the level controller
 * within reach. hit lowers hitPoints and updates the HUD's lives for the human; kill reports the
 * death to LevelController once and destroys the object. Update needs LevelController.Instance to
 * exist.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	public const int MAX_HITPOINTS = 5;
	const float REACH = 2f;
	const float SPEED = 5f;
	const float JUMP_SPEED = 8f;
	const float GRAVITY = 20f;
	const float HIT_INTERVAL = 1f;

	public enum DeathType
	{
		KILLED
	}

	public class Controller
	{
		public bool isHuman;
		public bool isLocked;

		bool listening { get { return isHuman && !isLocked; } }
		public bool isLeftPressed { get { return listening && Keys.left; } }
		public bool isRightPressed { get { return listening && Keys.right; } }
		public bool isJumpPressed { get { return listening && Keys.jump; } }
		public bool isAttackPressed { get { return listening && Keys.attack; } }
	}

	public class Colliders
	{
		public bool isGrounded = true;
	}

	public EElement type;
	public float hitPoints = 1;
	public bool isAlwaysInvincible;
	public bool isHuman;
	public int killPoints = 1;
	public int xpToGive;
	[System.NonSerialized]
	public Controller controller;
	[System.NonSerialized]
	public Colliders colliders;

	float groundY;
	float fallSpeed;
	float nextHitTime;
	bool isDead;

	public bool isAI { get { return !isHuman; } }

	public static string GetCharacterResourcePath(EElement type)
	{
		return "Characters/" + type;
	}

	void Awake()
	{
		controller = new Controller();
		controller.isHuman = isHuman;
		colliders = new Colliders();
		// A human created while a level controller exists becomes that level's player.
		if (isHuman && LevelController.Instance) LevelController.Instance.player = this;
	}

	void Start()
	{
		// The starting height is the floor; every jump lands back on it.
		groundY = transform.position.y;
	}

	void Update()
	{
		var level = LevelController.Instance;
		if (isAI) {
			if (level.player && isInReach(level.player) && Time.time >= nextHitTime) {
				nextHitTime = Time.time + HIT_INTERVAL;
				if (!level.player.isAlwaysInvincible) level.player.hit();
			}
			return;
		}

		float move = (controller.isRightPressed ? 1 : 0) - (controller.isLeftPressed ? 1 : 0);
		transform.Translate(move * SPEED * Time.deltaTime, 0, 0);

		if (controller.isJumpPressed && colliders.isGrounded) {
			colliders.isGrounded = false;
			fallSpeed = JUMP_SPEED;
		}
		if (!colliders.isGrounded) {
			fallSpeed -= GRAVITY * Time.deltaTime;
			var position = transform.position;
			position.y = Mathf.Max(position.y + fallSpeed * Time.deltaTime, groundY);
			transform.position = position;
			// The exact comparison holds on landing because Mathf.Max returns groundY itself.
			colliders.isGrounded = position.y == groundY;
		}

		if (controller.isAttackPressed) {
			// Attack hits every AI in reach on each frame the key is down, with no interval for
			// the player.
			foreach (var other in level.GetComponentsInChildren<Character>()) {
				if (other.isAI && isInReach(other)) other.hit();
			}
		}
	}

	public bool isInReach(Component other)
	{
		return Vector3.Distance(transform.position, other.transform.position) <= REACH;
	}

	void hit()
	{
		hitPoints--;
		if (isHuman) HUD.SetLives((int)hitPoints);
		if (hitPoints <= 0) kill();
	}

	public void kill()
	{
		// Guards against a second death report when hit keeps being called before Destroy takes
		// effect.
		if (isDead) return;
		isDead = true;
		LevelController.Instance.characterDied(this, DeathType.KILLED);
		Destroy(gameObject);
	}

	public void TransformToType(EElement type)
	{
		this.type = type;
		// Gold and Splinter ignore AI hits, since the AI checks isAlwaysInvincible before calling
		// hit.
		isAlwaysInvincible = type == EElement.TURTLE_GOLD || type == EElement.SPLINTER;
	}
}
