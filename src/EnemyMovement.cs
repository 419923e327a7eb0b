using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
	public AnimationManager animate;
	public MyPlayer player;
	public Transform crystal;
	public SphereCollider searchArea;
	public GridField gridField;

	public CollisionDetector collision;

	/// <summary>
	/// Скорость передвижения
	/// </summary>
	public float moveSpeed;

	/// <summary>
	/// Скорость поворота
	/// </summary>
	public float rotateSpeed;

    /// <summary>
    /// Дальность атаки
    /// </summary>
    public float attackRange;

	/// <summary>
	/// Длительность отбрасывания
	/// </summary>
	public float hitMoveDuration;

	/// <summary>
	/// Дальность отбрасывания
	/// </summary>
	public float hitMoveDistance;

	/// <summary>
	/// Длительность преследования
	/// </summary>
	public float targetDuration;

	/// <summary>
	/// Вектор движения
	/// </summary>
	protected Vector3 movement;

	/// <summary>
	/// Вектор цели
	/// </summary>
	protected Vector3 target;

	/// <summary>
	/// Радиус зоны столкновения цели игрока
	/// </summary>
	protected float targetAreaRange;

	/// <summary>
	/// Таймер длительность движения
	/// </summary>
	protected float hitTimer;

	/// <summary>
	/// Таймер преследования
	/// </summary>
	protected float targetTimer;

	/// <summary>
	/// Получение удара
	/// </summary>
	protected bool hit;

	/// <summary>
	/// Есть ли цель?
	/// </summary>
	protected bool gotTarget;

	/// <summary>
	/// Позиция в сетке
	/// </summary>
	protected Vector2 currentGrid;

	/// <summary>
	/// Предыдущая позиция в сетке
	/// </summary>
	protected Vector2 previousGrid;

	protected void Start()
	{
		movement = Vector3.zero;
		hitTimer = 0.0f;
		targetTimer = 0.0f;

		hit = false;
		gotTarget = false;

		// previousGrid starts equal to currentGrid, so the first patrol step is driven by the
		// movement == zero check.
		currentGrid = gridField.GetGrid(transform.position);
		previousGrid = currentGrid;
	}

	protected void Update()
	{
		// Условия для выполнения движения
		if (!animate.OnStun() && !animate.OnAttack())
		{
			if (hit)
			{
				hit = false;
			}

			// Обработка передвижения NPC по сетке цели - реализация поиска пути!
			if (!gotTarget && gridField.CheckGrid(currentGrid, 0, 0) == 2)
			{
				// A new cell is chosen either on reaching the centre of a newly entered cell or
				// while standing still.
				if (!gridField.IsSame(currentGrid, previousGrid)
				&& gridField.OnCenter(transform.position, currentGrid)
				|| movement == Vector3.zero)
				{
					Vector2 newGrid = Vector2.zero;

					// The loop tries neighbours in the order z-1, x-1, z+1, x+1, skipping the cell
					// just left and any cell that reports 0. If none fits, the enemy turns back.
					for (int z = -1; z <= 1; z += 2)
					{
						newGrid = new Vector2((int)currentGrid.x, (int)currentGrid.y + z);
						if (!gridField.IsSame(newGrid, previousGrid) && gridField.CheckGrid(newGrid, 0, 0) != 0)
						{
							target = gridField.GetGridPosition(newGrid);
							break;
						}

						newGrid = new Vector2((int)currentGrid.x + z, (int)currentGrid.y);
						if (!gridField.IsSame(newGrid, previousGrid) && gridField.CheckGrid(newGrid, 0, 0) != 0)
						{
							target = gridField.GetGridPosition(newGrid);
							break;
						}

						if (z == 1)
						{
							target = gridField.GetGridPosition(previousGrid);
						}
					}

					previousGrid = currentGrid;
				}
			}
			else
			{
				Vector3 playerPosition = new Vector3(player.transform.position.x, 0.0f, player.transform.position.z);
				bool onSee = false;

				// Обработка контакта с игроком - преследование
				if (Vector3.Distance(playerPosition, transform.position) <= searchArea.radius)
				{
					// Обработка угла обзора
					if (Vector3.Dot(transform.forward, (playerPosition - transform.position).normalized) > 0.5f)
					{
						onSee = true;
					}
				}

				// After losing sight, the chase goes on for targetDuration seconds; a dead player
				// sends the enemy back to the crystal.
				if ((!player.IsDeath()) && (onSee || targetTimer > 0.0f))
				{
					target = playerPosition;
					targetAreaRange = player.GetComponent<CollisionDetector>().GetCollider().radius;

					if (onSee)
					{
						targetTimer = targetDuration;
					}
					else
					{
						targetTimer -= Time.deltaTime;
					}
				}
				else
				{
					// The crystal target is set only when it changes, so the chase timer is not
					// reset every frame.
					if (target != crystal.position)
					{
						target = crystal.position;
						targetAreaRange = crystal.GetComponent<CollisionDetector>().GetCollider().radius;
						targetTimer = 0.0f;
					}
				}

				previousGrid = currentGrid;

				if (!gotTarget)
				{
					gotTarget = !gotTarget;
				}
			}

			// Вычисление вектора направления
			movement = (target - transform.position).normalized * Time.deltaTime * moveSpeed;

			// Движение и поворот
			if (gotTarget)
			{
				// Если дистанция больше, чем дистанция удара - двигаться к цели
				if (Vector3.Distance(target, transform.position) > attackRange + targetAreaRange)
				{
					transform.position += movement;

					animate.ResetToMovement(true);
				}
				else // Иначе - атаковать / перестать двигаться
				{
					// Поворот в сторону цели
					transform.rotation = Quaternion.Lerp
					(
						transform.rotation,
						Quaternion.LookRotation(target - transform.position, Vector3.up),
						Time.deltaTime * rotateSpeed
					);

					// Атака
	                // Shoot only when not attacking yet and the attack delay is over
	                if (!animate.OnAttack() && animate.GetAttackDelayTimer() <= 0.0f)
	                {
	                    Enemy enemy = (Enemy)GetComponent(typeof(Enemy));
	                    // Выстрел в сторону цели
	                    enemy.ShootPlayer(target);
	                }
					// The shot is fired before Attack() sets onAttack, so one projectile is
					// launched per combo start.
					animate.Attack(true);

					if (movement != Vector3.zero)
					{
						movement = Vector3.zero;
					}
				}
			}
			else
			{
				transform.position += movement;

				animate.ResetToMovement(true);
			}

			// Поворот в сторону движения
			if (movement != Vector3.zero)
			{
				// Проверка на выход за границы игрового поля
				CheckFieldBlock();

				// Поворот к цели по оси y
		        transform.rotation = Quaternion.Lerp
				(
					transform.rotation,
					Quaternion.LookRotation(new Vector3(movement.x, 0.0f, movement.z), Vector3.up),
					Time.deltaTime * rotateSpeed
				);				
			}
		}
		// Условия для получения урона
		else if (animate.OnStun() && !hit && !animate.OnDeath())
		{
			hit = true;
			// Knockback starts once per stun; the hit flag blocks restarts until the stun ends.
			hitTimer = hitMoveDuration;
		}

		// Движение после попадания
		if (hitTimer > 0.0f)
		{
			// The enemy is pushed backwards along its facing. The boss's Hit turns it toward the
			// attacker first.
			transform.position -= transform.forward * hitMoveDistance * Time.deltaTime;

			CheckFieldBlock();

			hitTimer -= Time.deltaTime;
		}
	}

	#region Метод для обработки границ игрового поля
	/// <summary>
	/// Метод ограничения игрового поля
	/// </summary>
	/// <returns>true - позиция изменена; false - позиция не изменена</returns>
	public bool CheckFieldBlock()
	{
		bool changed = false;

		currentGrid = gridField.GetGrid(transform.position);

		// A push-back happens only on sides whose neighbouring cell reports 0. The overshoot past
		// the cell edge, cell radius included, is subtracted. For example, an overshoot of 0.3
		// pulls the enemy back 0.3.
		if (gridField.CheckGrid(currentGrid, 0, 1) == 0
		&& transform.position.z + collision.GetRadius() > gridField.GetGridPosition(currentGrid).z + gridField.GetRadius())
		{
			transform.position -= Vector3.forward * (transform.position.z + collision.GetRadius() - (gridField.GetGridPosition(currentGrid).z + gridField.GetRadius()));
			changed = true;
		}
		else if (gridField.CheckGrid(currentGrid, 0, -1) == 0)
		{
			if (transform.position.z - collision.GetRadius() < gridField.GetGridPosition(currentGrid).z - gridField.GetRadius())
			{
				transform.position -= Vector3.forward * (transform.position.z - collision.GetRadius() - (gridField.GetGridPosition(currentGrid).z - gridField.GetRadius()));
				changed = true;
			}
		}

		if (gridField.CheckGrid(currentGrid, 1, 0) == 0
		&& transform.position.x + collision.GetRadius() > gridField.GetGridPosition(currentGrid).x + gridField.GetRadius())
		{
			transform.position -= Vector3.right * (transform.position.x + collision.GetRadius() - (gridField.GetGridPosition(currentGrid).x + gridField.GetRadius()));
			changed = true;
		}
		else if (gridField.CheckGrid(currentGrid, -1, 0) == 0)
		{
			if (transform.position.x - collision.GetRadius() < gridField.GetGridPosition(currentGrid).x - gridField.GetRadius())
			{
				transform.position -= Vector3.right * (transform.position.x - collision.GetRadius() - (gridField.GetGridPosition(currentGrid).x - gridField.GetRadius()));
				changed = true;
			}
		}

		return changed;
	}
	#endregion
}
