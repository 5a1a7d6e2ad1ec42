/*
 * A Node subclass that adds no members of its own.
 */
using UnityEngine;

public class Generator : Node
{
}
