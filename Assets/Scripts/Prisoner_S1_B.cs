/*
 * Prisoner variant that keeps all of the inherited behaviour unchanged.
 */
using UnityEngine;

public class Prisoner_S1_B : Prisoner
{

}
