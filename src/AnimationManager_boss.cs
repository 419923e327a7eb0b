using UnityEngine;

/// <summary>
/// Animation manager является классом менеджера анимаций для босса
/// </summary>
public class AnimationManager_boss : MonoBehaviour
{
	#region Переменные
	#region Переменные.Общие
	/// <summary>
	/// false - есть урон от атак; true - нет урона от попаданий (анимация урона не проигрывается)
	/// </summary>
	public bool hitProtected = false;
	#endregion
	#region Переменные.Полиморфизм.Взаимодействия с противниками
	/// <summary>
	/// t >= invisibleDuration - можно наносить урон и ударять; t < invisibleDuration - нельзя наносить урон и ударять
	/// </summary>
	public float invisibleDuration;

	/// <summary>
	/// Длительность задержки перед атакой (между клипами атаки). Длительность задержки определяет скорость атаки
	/// </summary>
	public float attackDelay;

	/// <summary>
	/// Доля длительности анимации, после которой применяется критический удар
	/// </summary>
	public float attackPrepareDuration;
	#endregion
	#region Переменные.Полиморфизм.Оружие
	/// <summary>
	/// Оружие босса
	/// </summary>
	public Weapon weapon;

	/// <summary>
	/// Трейл оружия
	/// </summary>
	public TrailRenderer weaponTrail;
	#endregion
	#region Переменные.Объекты
	/// <summary>
	/// Анимируемы объект - костная структура
	/// </summary>
	public Transform animateObject;
	#endregion
	#region Переменные.Состояния
	/// <summary>
	/// Текущее состояние - покой; движение; получение урона; атака
	/// </summary>
	private CharacterState_boss currentState;

	/// <summary>
	/// Предыдущее состояние - покой; движение; получение урона; атака
	/// </summary>
	private CharacterState_boss previousState;
	#endregion
	#region Переменные.Логические переменные
	/// <summary>
	/// Является ли текущим состоянием состояние "Атака"?
	/// </summary>
	private bool onAttack = false;

	/// <summary>
	/// Является ли текущим состоянием состояние "Ошеломление"?
	/// </summary>
	private bool onStun = false;

	/// <summary>
	/// Является ли текущим состоянием состояние "Невидимость"?
	/// </summary>
	private bool onInvisible = false;

	/// <summary>
	/// Является ли текущим состоянием состояние "Смерть"?
	/// </summary>
	private bool onDeath = false;
	#endregion
	#region Переменные.База выполняемой анимации
	/// <summary>
	/// База умений, которые должны в данный момент выполняться
	/// </summary>
	private string skillInUse;
	#endregion
	#region Переменные.Таймеры
	/// <summary>
	/// Таймер последней атаки
	/// </summary>
	private float lastAttackTimer = 0.0f;

	/// <summary>
	/// Таймер задержки атаки
	/// </summary>
	private float attackDelayTimer = 0.0f;

	/// <summary>
	/// Таймер состояния "Ошеломление"
	/// </summary>
	private float lastStunTimer = 0.0f;

	/// <summary>
	/// Таймер состояния "Смерть"
	/// </summary>
	private float lastDeathTimer = 0.0f;

	/// <summary>
	/// Таймер состояния "Невидимость"
	/// </summary>
	private float invisibleTimer = 0.0f;
	#endregion
	#region Переменные.Для трейла оружия
	/// <summary>
	/// Длительность оставления следа на экране (время думаю в сек)
	/// </summary>
	private float defaultTrailTime = 0.0f;
	#endregion
	#region Переменные.Для анимации
    /// <summary>
    /// Высота анимируемого объекта
    /// </summary>
    private float defaultObjectHeight = 0.0f;

    /// <summary>
    /// Поворот по умолчанию для анимируемого объекта
    /// </summary>
    private Quaternion defaultObjectRotation;
	#endregion
	#region Переменные.Для атаки
    /// <summary>
    /// Количество сделанных ударов анимаций атак
    /// </summary>
    private int attackCount;
    #endregion
    #endregion

    #region Методы
    #region Методы.Встроенные в Unity
    /// <summary>
	/// Метод для инициализации
	/// </summary>
    protected void Start()
    {
		// The boss starts in Idle, with no combo, stun, death or skill running.
		currentState = CharacterState_boss.Idle;
		previousState = CharacterState_boss.Idle;

		onAttack = false;
		onStun = false;
		onDeath = false;
		skillInUse = string.Empty;

		lastAttackTimer = 0.0f;
		attackDelayTimer = 0.0f;
		lastStunTimer = 0.0f;
		lastDeathTimer = 0.0f;
		// Starting the timer at the full duration means the boss is not invisible at spawn; only a
		// hit or a skill resets it to zero.
		invisibleTimer = invisibleDuration;

		// Combo hits are numbered from 1, so clip names run "attack1", "attack2", "attack3".
		attackCount = 1;

        // The height and rotation are captured once here; every later return to the neutral pose
        // restores these values.
        defaultObjectHeight = animateObject.position.y;
        defaultObjectRotation = animateObject.rotation;

		if (weaponTrail)
		{
			defaultTrailTime = weaponTrail.time;
		}
    }

	/// <summary>
	/// Метод вызывается каждый кадр
	/// </summary>
	protected void Update()
	{
		// Обработка способности "Невидимость"
		if (onInvisible && !onDeath)
		{
			// Invisibility ends only after the timer reaches invisibleDuration. During death the
			// timer is frozen.
			if (invisibleTimer >= invisibleDuration)
			{
				onInvisible = false;
			}
			else
			{
				invisibleTimer += Time.deltaTime;
			}
		}

		// Обработка состояния "Ошеломление"
		if (onStun)
		{
			// A clip's time drops back to 0 when it finishes, so "was above 0, now 0" marks the
			// end of the hit clip.
			if (lastStunTimer > 0.0f && GetComponent<Animation>()["hit"].time == 0.0f)
			{
				ResetToMovement(false);
			}
			lastStunTimer = GetComponent<Animation>()["hit"].time;
		}
		// Обработка состояния "Атака"
		else if (onAttack)
		{
			// Обычные удары
			if (skillInUse == string.Empty)
			{
				// Same end test as for the stun. The first frame after Attack() has
				// lastAttackTimer at 0, so a clip that has not started yet is not mistaken for a
				// finished one.
				if (lastAttackTimer > 0.0f && GetComponent<Animation>()["attack" + attackCount].time == 0.0f)
				{
					ResetToMovement(false);
					attackCount = 1;
					// The weapon collider is live only while a swing plays; it is switched off
					// here so an idle weapon does no damage.
					weapon.GetComponent<Collider>().enabled = false;

					if (weaponTrail)
					{
						weaponTrail.time = defaultTrailTime;

						weaponTrail.enabled = false;
					}

					// Задержка перед атакой
					attackDelayTimer = attackDelay;
				}
				else if (weaponTrail)
				{
					// The trail shrinks as the clip plays. For example, at half the clip length
					// the trail time is half of defaultTrailTime, and at the end it is 0.
					weaponTrail.time = defaultTrailTime * (1.0f - GetComponent<Animation>()["attack" + attackCount].time / GetComponent<Animation>()["attack" + attackCount].length);
				}
				lastAttackTimer = GetComponent<Animation>()["attack" + attackCount].time;
			}
			// Удар умением
			else
			{
				if (lastAttackTimer > 0.0f && GetComponent<Animation>()[skillInUse].time == 0.0f)
				{
					ResetToMovement(false);
					attackCount = 1;
					weapon.GetComponent<Collider>().enabled = false;

					if (weaponTrail)
					{
						weaponTrail.time = defaultTrailTime;

						weaponTrail.enabled = false;
					}

					// Задержка перед атакой
					attackDelayTimer = attackDelay;

					// This reads the finished skill clip while skillInUse still names it. The
					// field is cleared on the next line, so regular combos resume afterwards.
					lastAttackTimer = GetComponent<Animation>()[skillInUse].time;
					skillInUse = string.Empty;
				}
				else if (weaponTrail)
				{
					weaponTrail.time = defaultTrailTime * (1.0f - GetComponent<Animation>()[skillInUse].time / GetComponent<Animation>()[skillInUse].length);
				}

				// After skillInUse is cleared, the indexer is given an empty name; this check
				// keeps the timer from reading a clip that does not exist.
				if (GetComponent<Animation>()[skillInUse])
				{
					lastAttackTimer = GetComponent<Animation>()[skillInUse].time;
				}
			}
		}
		// Обработка задержки перед атакой
		else if (attackDelayTimer > 0.0f)
		{
			attackDelayTimer -= Time.deltaTime;
		}
	}
	#endregion

    #region Методы.Установка и получение состояния
    /// <summary>
	/// Метод для установки текущего состояния
	/// </summary>
	public void SetState(CharacterState_boss desiredState)
	{
		// Re-entering the same state does nothing, so a running CrossFade is not restarted every
		// frame.
		if (currentState != desiredState)
		{
			previousState = currentState;

			currentState = desiredState;

			// Выполнение анимаций согласно состояниям
			// Покой / idle
			if (currentState == CharacterState_boss.Idle)
			{
				GetComponent<Animation>().CrossFade("idle");

				// Сброс атаки и оглушения в режим покоя
				onAttack = false;
				onStun = false;
			}
			// Движение / move
			else if (currentState == CharacterState_boss.Run)
			{
				GetComponent<Animation>().CrossFade("run");

				// Сброс атаки и оглушения в режим движения
				onAttack = false;
				onStun = false;
			}
			// Атака
			else if (currentState == CharacterState_boss.Attack)
			{
				// The Attack state replays the current combo clip and does not advance
				// attackCount.
				GetComponent<Animation>().CrossFade("attack" + attackCount);

				onAttack = true;
				onStun = false;
			}
			// Получение урона / Hit
			else if (currentState == CharacterState_boss.Hit)
			{
				GetComponent<Animation>().CrossFade("hit");

				// Сброс атаки в состояние "Получение урона"
				onAttack = false;
				onStun = true;
			}
		}
	}

	/// <summary>
	/// Метод для установки текущего или предыдущего состояния без установки соответствующей этому состоянию анимации
	/// </summary>
	public void SetState(bool getPrevious, CharacterState_boss desiredState)
	{
		// This overload changes only the stored state and never plays an animation, so the flags
		// and the visuals can drift out of sync.
		if (getPrevious == false)
		{
			currentState = desiredState;
		}
		else
		{
			previousState = desiredState;
		}
	}

	/// <summary>
	/// Метод для получения текущего состояния
	/// </summary>
	public CharacterState_boss GetState(bool getPrevious = false)
	{
		if (getPrevious == false)
		{
			return currentState;
		}
		else
		{
			return previousState;
		}
	}
	#endregion

	#region Методы.Для взаимодействий с противниками
	#region Методы.Полиморфизм
	#region Простые удары
	/// <summary>
	/// Метод для атаки
	/// </summary>
	public void Attack()
	{
		if (!onAttack)
		{
			// A new combo can start only after the post-attack delay has fully elapsed.
			if (attackDelayTimer <= 0.0f)
			{
				// Условия нейтрального положения
				transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
				// Zeroing the quaternion's x and z keeps only the yaw component, so any tilt left
				// by the previous animation is dropped.
				transform.rotation = new Quaternion(0.0f, transform.rotation.y, 0.0f, transform.rotation.w);

	            animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
	            animateObject.rotation = defaultObjectRotation;
	            // After restoring the default rotation, the bone root is turned by the body's yaw
	            // so that it faces the same way as the transform.
	            animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y, Space.World);

				// Выполнение анимации атаки
				previousState = currentState;

				currentState = CharacterState_boss.Attack;
				GetComponent<Animation>().CrossFade("attack" + attackCount);
				onAttack = true;

				// Resetting to 0 arms the end-of-clip test in Update for the new clip.
				lastAttackTimer = 0.0f;

				weapon.GetComponent<Collider>().enabled = true;

				if (weaponTrail)
				{
					weaponTrail.enabled = true;
				}
			}
		}
		else
		{
			if (attackCount > 0 && attackCount < 3)
			{
				// The next combo hit can be chained only after 60% of the current clip has played,
				// and only if the next clip exists. The combo is capped at attack3; a skill swing (-1) has none.
				if (GetComponent<Animation>()["attack" + attackCount].time > GetComponent<Animation>()["attack" + attackCount].length * 0.6f
				&& GetComponent<Animation>()["attack" + (1 + attackCount)])
				{
					// Новый удар
					attackCount++;
					GetComponent<Animation>().CrossFade("attack" + attackCount);
					lastAttackTimer = 0.0f;
				}
			}
		}
	}

	/// <summary>
	/// Метод для наложения оружия на анимацию
	/// </summary>
	public void InitializeAttack()
	{
		// Условия нейтрального положения
		transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
		transform.rotation = new Quaternion(0.0f, transform.rotation.y, 0.0f, transform.rotation.w);

        animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
        animateObject.rotation = defaultObjectRotation;
        animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y, Space.World);

		// -1 marks that the swing is driven by a skill clip, not by a numbered combo hit. Hits
		// have no pause in between, so attack3 never follows a skill directly.
		attackCount = -1;
		onAttack = true;
		lastAttackTimer = 0.0f;

		weapon.GetComponent<Collider>().enabled = true;

		if (weaponTrail)
		{
			weaponTrail.enabled = true;
		}

		// A skill swing also grants invisibility for invisibleDuration.
		onInvisible = true;
		invisibleTimer = 0.0f;
	}
	#endregion
	#region Удар по игроку
	/// <summary>
	/// Метод для получения урона от игрока
	/// </summary>
	/// <param name="position">позиция атакующего</param>
	public void Hit(Vector3 position)
	{
		if (hitProtected == false)
		{
			// Условия нейтрального положения
			transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
			transform.rotation = new Quaternion(0.0f, transform.rotation.y, 0.0f, transform.rotation.w);

            animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
            animateObject.rotation = defaultObjectRotation;
            animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y, Space.World);

			// Выполнение анимации урона
			previousState = currentState;

			currentState = CharacterState_boss.Hit;
			// Play, unlike CrossFade, restarts the hit clip immediately, so repeated hits each
			// restart the stun.
			GetComponent<Animation>().Play("hit");

			onStun = true;
			onInvisible = true;

			lastStunTimer = 0.0f;
			attackDelayTimer = 0.0f;
			// Each hit restarts the invisibility window and cancels any pending attack delay.
			invisibleTimer = 0.0f;
			attackCount = 1;

			// The boss turns to face the attacker, so a knockback along -forward pushes it away
			// from the attacker.
			transform.LookAt(position);

			if (onAttack)
			{
				weapon.GetComponent<Collider>().enabled = false;

				if (weaponTrail)
				{
					weaponTrail.time = defaultTrailTime;

					weaponTrail.enabled = false;
				}

				onAttack = false;
			}
		}
		else
		{
			// Even when no damage is taken, the invisibility window still restarts.
			onInvisible = true;
			invisibleTimer = 0.0f;
		}
	}
	#endregion
	#region Смерть
	/// <summary>
	/// Метод для инициализации анимации смерти
	/// </summary>
	/// true - анимация смерти завершилась; false - анимация смерти не завершилась
	public bool Death()
	{
		if (!onDeath)
		{
			// Условия нейтрального положения
			transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
			transform.rotation = new Quaternion(0.0f, transform.rotation.y, 0.0f, transform.rotation.w);

            animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
            animateObject.rotation = defaultObjectRotation;
            animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y, Space.World);

			// Выполнение анимации урона
			previousState = currentState;

			currentState = CharacterState_boss.Die;
			GetComponent<Animation>().Play("die");

			onDeath = true;
			// onStun is also set so that movement scripts that check OnStun stop driving the body.
			onStun = true;
			onInvisible = true;

			lastDeathTimer = 0.0f;
			attackDelayTimer = 0.0f;
			invisibleTimer = 0.0f;
			attackCount = 1;
		}

		if (lastDeathTimer > 0.0f && GetComponent<Animation>()["die"].time == 0.0f)
		{
			return true;
		}
		lastDeathTimer = GetComponent<Animation>()["die"].time;

		return false;
	}
    #endregion
    #region Особое
    /// <summary>
    /// Метод для начала новой жизни
    /// </summary>
    public void Revive()
    {
        // The state is sent back to Idle before onDeath is cleared; this also drops the stun flag
        // set during death.
        ResetToMovement();

        onDeath = false;
        onInvisible = true;

        lastAttackTimer = 0.0f;
        attackDelayTimer = 0.0f;
        lastStunTimer = 0.0f;
        lastDeathTimer = 0.0f;
        invisibleTimer = 0.0f;

        attackCount = 1;

        if (weaponTrail)
        {
            // The trail length is sampled again, because Update may have left it shortened.
            defaultTrailTime = weaponTrail.time;
        }
    }
    #endregion
    #endregion
    #region Методы.Обновление состояния к значению по умолчанию
    /// <summary>
	/// Метод обновления состояния до состояния по умолчанию (при перемещении или без перемещения)
	/// </summary>
	/// <param name="moving">перемещается?</param>
	public void ResetToMovement(bool moving = false)
	{
		if (moving)
		{
			// When the state is already Run, nothing happens, so a call every frame during
			// movement does not reset the pose.
			if (currentState != CharacterState_boss.Run)
			{
				previousState = currentState;
				currentState = CharacterState_boss.Run;

				// Условия нейтрального положения
				transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
				transform.rotation = new Quaternion(0.0f, transform.rotation.y, 0.0f, transform.rotation.w);

                animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
                animateObject.rotation = defaultObjectRotation;
                animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y, Space.World);

				if (onAttack)
				{
					weapon.GetComponent<Collider>().enabled = false;

					if (weaponTrail)
					{
						weaponTrail.time = defaultTrailTime;

						weaponTrail.enabled = false;
					}

					onAttack = false;
				}
			}
		}
		else if (currentState != CharacterState_boss.Idle)
		{
			previousState = currentState;
			currentState = CharacterState_boss.Idle;

			// Условия нейтрального положения
			transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
			transform.rotation = new Quaternion(0.0f, transform.rotation.y, 0.0f, transform.rotation.w);

            animateObject.position = new Vector3(animateObject.position.x, defaultObjectHeight, animateObject.position.z);
            animateObject.rotation = defaultObjectRotation;
            animateObject.Rotate(Vector3.up, transform.rotation.eulerAngles.y, Space.World);

			// Only the Idle branch crossfades its own clip. The Run branch expects the caller or
			// SetState to play "run".
			GetComponent<Animation>().CrossFade("idle");

			// Отключение урона при атаке
			if (onAttack)
			{
				weapon.GetComponent<Collider>().enabled = false;

				if (weaponTrail)
				{
					weaponTrail.time = defaultTrailTime;

					weaponTrail.enabled = false;
				}

				onAttack = false;
			}
		}

		// Both flags are always cleared, even when the state did not change. This is how Update
		// ends a stun or an attack.
		onAttack = false;
		onStun = false;
	}
	#endregion
	#region Методы.Ловушка - безопасный метод для получения таймера атаки
	/// <summary>
	/// Метод для получения таймера задержки перед атакой
	/// </summary>
	public float GetAttackDelayTimer()
	{
		return attackDelayTimer;
	}
	#endregion
    #region Метод.Состояния
    /// <summary>
    /// Метод для проверки обратного вызова - состояние "Атака"
    /// </summary>
    public bool OnAttack()
    {
        return onAttack;
    }

    /// <summary>
	/// Метод для проверки обратного вызова - состояние "Ошеломление"
	/// </summary>
	public bool OnStun()
	{
		return onStun;
	}

	/// <summary>
	/// Метод для проверки обратного вызова - состояние "Невидимость"
	/// </summary>
	public bool OnInvisible()
	{
		return onInvisible;
	}

	/// <summary>
	/// Метод для проверки обратного вызова - состояние "Смерть"
	/// </summary>
	public bool OnDeath()
	{
		return onDeath;
	}

	/// <summary>
	/// Метол для проверки на правильный момент нанесения урона при ударе (с учетом используемого умения)
	/// </summary>
	/// <returns>true - критический момент; false - не критический момент</returns>
	public bool OnAttackDamage()
	{
		// An empty skillInUse means a numbered combo hit is playing; otherwise the named skill
		// clip is checked.
		if (skillInUse == string.Empty)
		{
			// Damage counts only after attackPrepareDuration of the clip has played. For example,
			// 0.4 with a 1 s clip gives 0.4 s.
			if (GetComponent<Animation>()["attack" + attackCount].time > GetComponent<Animation>()["attack" + attackCount].length * attackPrepareDuration)
			{
				return true;
			}
			return false;
		}

		if (GetComponent<Animation>()[skillInUse] && GetComponent<Animation>()[skillInUse].time > GetComponent<Animation>()[skillInUse].length * attackPrepareDuration)
		{
			return true;
		}
		return false;
	}
	#endregion
	#region Метод.База выполняемой анимации
	/// <summary>
	/// Метод для перезаписи имени выполняемой анимации
	/// </summary>
	/// <param name="clipName">имя текущей анимации</param>
	public void SetSkillInUse(string clipName)
	{
		skillInUse = clipName;
	}
	#endregion
	#endregion
    #endregion
}
