/*
 * An empty Decoration subtype that Road looks for when it reskins stone models.
 */
using UnityEngine;

public class StoneDecoration : Decoration
{
}
