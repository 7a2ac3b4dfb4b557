/*
 * Collects the shelf lock's tapped button indices and passes the whole list to the registered
 * callback after each tap; IsAnswer blocks input and PushkeyInit empties the list for a new
 * attempt.
 */
using UnityEngine;
using StageExtension;
using System.Collections.Generic;

public class Music_ShelfLock : MonoBehaviour
{
	PushedKeyCheck check;
	List<ButtonState> buttons = new List<ButtonState>();
	List<int> pushkeys = new List<int>();

	public bool IsAnswer { get; set; }

	public void Init(PushedKeyCheck callback)
	{
		check = callback;
		buttons = transform.GetAllChildren<ButtonState>(true);
	}

	public void OnButtonTap(int index)
	{
		if (IsAnswer)
		{
			return;
		}

		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}

		pushkeys.Add(index);

		if (check != null) 
		{
			check(pushkeys);
		}
	}

	public void PushkeyInit()
	{
		pushkeys.Clear();
	}
}
