/*
 * Holds public material fields for canyon, mines and the transitions between them.
 */
using UnityEngine;

public class Zone : MonoBehaviour
{
	public Material Canyon;
	public Material Mines;

	public Material Canyon2Mines;
	public Material Canyon2NextMines;
	public Material Mines2NextCanyon;
}
