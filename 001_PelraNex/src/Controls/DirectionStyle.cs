/*
 * Enumerates the four directions: up, down, left and right.
 */
namespace PelraNex.Controls{
	public enum DirectionStyle{
		UP,DOWN,LEFT,RIGHT
	}
}
