/*
 * A Corpse subclass that adds nothing and behaves exactly like Corpse.
 */
using UnityEngine;

public class Corpse_S1_B : Corpse
{
}
