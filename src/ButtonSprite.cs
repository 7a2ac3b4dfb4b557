/*
 * A Unity component whose Start method is empty, so it adds no behaviour.
 */
using UnityEngine;
using EscapeSystem;

public class ButtonSprite : MonoBehaviour
{		
	void Start ()
	{
	}
}
