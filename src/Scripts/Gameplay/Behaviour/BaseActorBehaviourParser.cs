/*
 * Adds actor helpers to behaviour parsers: a cast accessor for the actor and a four-way facing
 * picked from the direction to a target.
 */
using UnityEngine;

public abstract class BaseActorBehaviourParser : BaseBehaviourParser
{


	/// <summary>
	/// 获得行为对应角色对象
	/// </summary>
	protected T GetActor<T>() {
		return (T)m_Actor;
	}

	/// <summary>
	/// 更新朝向值
	/// </summary>
	protected virtual void UpdateDirection(Vector3 targetPosition) {
		if (m_Actor != null)
		{
			var dirVal = (targetPosition - m_Actor.Position).normalized;

			// Zero x counts as right and zero y as down, so a target on the actor's own position
			// yields RightDown.
			if (dirVal.x >= 0)
			{
				if (dirVal.y <= 0)
				{
					m_Actor.Direction = DirectionType.RightDown;
				}
				else
				{
					m_Actor.Direction = DirectionType.RightUp;
				}
			}
			else
			{
				if (dirVal.y <= 0)
				{
					m_Actor.Direction = DirectionType.LeftDown;
				}
				else
				{
					m_Actor.Direction = DirectionType.LeftUp;
				}
			}
		}
	}

}
