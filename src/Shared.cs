/*
 * Static values shared across scenes. gameState is -1 when play is halted and 1 while running;
 * gameLevel is the chosen level; gameSound keeps the jump-sound loop alive.
 */
using UnityEngine;


public static class Shared
{
    public static int gameState = -1;
    public static int gameLevel = 1;
	public static int addCount = 1;
	public static bool gameSound;

}
