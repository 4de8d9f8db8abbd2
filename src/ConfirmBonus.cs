/*
 * A confirm dialog that also shows the icon for one kind of bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class ConfirmBonus : ConfirmDialog
{
	public GameObject ImageHint; 
	public GameObject ImageBomb; 
	public GameObject ImageTime; 
	public GameObject ImageRefesh;

	public Text TextAmount;

	/// <summary>
	/// Exactly one of the four icons stays active, the one matching the given type, and the other
	/// three are hidden.
	/// </summary>
	public void SetType(BONUS_TYPE type)
	{
		ImageHint.SetActive(type == BONUS_TYPE.HINT);
		ImageBomb.SetActive(type == BONUS_TYPE.BOMB);
		ImageTime.SetActive(type == BONUS_TYPE.TIME);
		ImageRefesh.SetActive(type == BONUS_TYPE.REFESH);
	}
}

public enum BONUS_TYPE
{
	HINT,
	BOMB,
	TIME,
	REFESH
}
