/*
 * Inherits all behaviour from ItemInHome and adds no members of its own.
 */
using UnityEngine;

public class NPC : ItemInHome
{
}
