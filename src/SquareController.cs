/*
 * Holds a reference to the Square it stands for.
 */
using UnityEngine;

public class SquareController {

	public Square square;
}
