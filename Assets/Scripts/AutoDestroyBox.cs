/*
 * Lets other code start this box's breaking through the inherited StartDestroy, passing null as
 * its argument.
 */
using UnityEngine;

public class AutoDestroyBox : DestroyBox {
	[Header ("自动碎裂延迟")]
	[SerializeField] protected float _delay;

	public void TriggerAutoDestroyBox(){StartDestroy (null);}
}
