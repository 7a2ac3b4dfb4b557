/*
 * Shows exactly one of two sprite renderers: the down sprite while held and the release sprite
 * otherwise.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour
{
	[SerializeField]
	SpriteRenderer down;
	[SerializeField]
	SpriteRenderer release;

	public void OnStay()
    {
		SpriteChange(true);
	}

	public void OnRelease()
	{
		SpriteChange(false);
	}

	void SpriteChange(bool isdown)
    {
		down.enabled = isdown;
		release.enabled = !isdown;
    }
}
