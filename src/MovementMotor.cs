/*
 * Drives a Rigidbody toward a wanted velocity and facing in FixedUpdate. Callers set
 * movementDirection, movementSpeed and facingDirection. The Freeze, FreezeMovement, FreezeRotation
 * and Reset methods switch the constraint sets. Nothing moves while the motor is frozen or the
 * body is kinematic.
 */
using UnityEngine;

public class MovementMotor : MonoBehaviour
{
	[HideInInspector] public Rigidbody m_Rigidbody;

	[HideInInspector] public Vector3 movementDirection;
	private Vector3 velocity;
	
	[HideInInspector] public Vector3 facingDirection = Vector3.zero;
	private Vector3 faceDir;
	
	[HideInInspector] public bool freezeRotation = false;
	[HideInInspector] public float turningSpeed = 500f;
	[HideInInspector] public float movementSpeed = 5f;
	private float movementSnappiness = 50f;
	
	private bool isFreeze = false;
	
	void FixedUpdate(){
		
		if(!isFreeze && !m_Rigidbody.isKinematic){
			if(movementSpeed > 0)
			{
					
				// This is the gap between the wanted and current velocity. For example, a wanted
				// speed of 5 and a current speed of 3 give 2, times a snappiness of 50, for an
				// acceleration of 100 that ignores mass.
				velocity = movementDirection * movementSpeed - m_Rigidbody.velocity;
					
				m_Rigidbody.AddForce(velocity * movementSnappiness, ForceMode.Acceleration);
			}	
			else if(m_Rigidbody.velocity != Vector3.zero)
			{
				// With zero speed the body is braked using the default Force mode, so here the
				// braking does depend on mass.
				m_Rigidbody.AddForce(-m_Rigidbody.velocity * movementSnappiness);
			}
		
			
			if(!freezeRotation)
			{
				faceDir = facingDirection;
				
				// With no explicit facing, the body turns toward its movement direction.
				if(faceDir == Vector3.zero)
					faceDir = movementDirection;
				
				if(faceDir != Vector3.zero)
					m_Rigidbody.rotation = Quaternion.RotateTowards(
						m_Rigidbody.rotation,
						Quaternion.LookRotation(faceDir),
						Time.fixedDeltaTime * turningSpeed);
			}
		}
	}
	
	/// <summary>
	/// Locks everything and also skips all of FixedUpdate.
	/// </summary>
	public void Freeze(){
		m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		isFreeze = true;
	}
	
	/// <summary>
	/// Locks position but leaves Y rotation free, so the body can still turn toward its facing.
	/// </summary>
	public void FreezeMovement(){
		isFreeze = false;
		freezeRotation = false;
		m_Rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
	}
	
	/// <summary>
	/// Locks rotation and height but leaves XZ movement active.
	/// </summary>
	public void FreezeRotation(){
		isFreeze = false;
		freezeRotation = true;
		m_Rigidbody.constraints 
			= RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
	}
	
	public void Reset(){
		isFreeze = false;
		freezeRotation = false;
		m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;	
	}
}
