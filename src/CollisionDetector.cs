using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
	public CapsuleCollider collideArea;
	/// <summary>
	/// Сила статичного тела (например, деревья - 0)
	/// </summary>
	public int staticLevel;

	/// <summary>
	/// Дистанция от центра до границы радиуса столкновения
	/// </summary>
	private float distance;

	/// <summary>
	/// Текущая координата
	/// </summary>
	private Vector3 coordinate;

	/// <summary>
	/// Координата проверяемого объекта
	/// </summary>
	private Vector3 targetCoordinate;

	#region Метод для обработки коллизий между динамическими объектами
	/// <summary>
	/// Метод обработки коллизий между динамическими объектами
	/// </summary>
	/// <param name="target">объект, с коллизией которого идет обработка</param>
	/// <returns>true - столкновение обнаружено; false - столкновения нет</returns>
	public bool CheckCollision(CollisionDetector target)
	{
		// The collision test is done on the XZ plane only, so height differences never separate
		// two bodies.
		coordinate = new Vector3(transform.position.x, 0.0f, transform.position.z);
		targetCoordinate = new Vector3(target.transform.position.x, 0.0f, target.transform.position.z);

		// A negative distance is the overlap depth. For example, centres 1.5 apart with radii 1
		// and 1 give -0.5.
		distance = Vector3.Distance(coordinate, targetCoordinate) - (collideArea.radius + target.GetCollider().radius);

		if (distance < 0.0f)
		{
			// If the centres coincide, the direction is zero and no push happens, but true is
			// still returned.
			Vector3 vectorDirection = (targetCoordinate - coordinate).normalized;
			// The body with the higher staticLevel stays put and the other is pushed out the full
			// overlap. With equal levels each moves half.
			if (staticLevel > target.staticLevel)
			{
				target.transform.position -= vectorDirection * distance;
			}
			else if ((target.staticLevel > staticLevel))
			{
				transform.position += vectorDirection * distance;
			}
			else
			{
				transform.position += vectorDirection * distance * 0.5f;
				target.transform.position -= vectorDirection * distance * 0.5f;
			}
			return true;
		}

		return false;
	}
	#endregion
    #region Методы.Мои
    #region Методы.Мои.Геттеры
    /// <summary>
	/// Метод для отправки радиуса столкновения
	/// </summary>
	public CapsuleCollider GetCollider()
	{
		return collideArea;
	}

	/// <summary>
	/// Метод для отправки радиуса столкновения (на случай простой отправки радиуса)
	/// </summary>
	public float GetRadius()
	{
		return collideArea.radius;
	}

	/// <summary>
	/// Метод для отправки статичности объекта
	/// </summary>
	public int GetStaticLevel()
	{
		return staticLevel;
	}
	#endregion
    #endregion
}
