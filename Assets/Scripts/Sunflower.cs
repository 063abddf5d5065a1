/*
 * A SunCreature with no behaviour of its own.
 */
using UnityEngine;

public class Sunflower : SunCreature
{
}
