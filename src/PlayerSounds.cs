/*
 * Gives the player's step, fall and death sounds one place to be triggered from.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
	[SerializeField] private AudioSource step = null;
	[SerializeField] private AudioSource fall = null;
	[SerializeField] private AudioSource die = null;

	public void Step()
	{
		step.Play();
	}

	public void Fall()
	{
		fall.Play();
	}

	public void Die()
	{
		die.Play();
	}
}
