/*
 * Shared numbers for layout and play: child index shifts for cards, pixel sizes and positions for
 * hand backgrounds, totals and results, sprite ids for win and lose, a deck size of 52, and an
 * offset vector for the last card.
 */
using UnityEngine;

public static class Constants
{
    public const int DEALERCARDSCHILDSHIFT = 1;
    public const int PLAYERCARDSCHILDSHIFT = 3;
    public const float ACTIVEHANDBACKGROUNDSTARTSIZE = 170;
    public const float ACTIVEHANDBACKGROUNDDELTASIZE = 25;
    public const float TOTALDISPLAYSTARTXPOS = 25; 
    public const float TOTALDISPLAYSHIFTXPOS = 25;
    public const float TOTALDISPLAYSTARTYPOS = 85; 
    public const float TOTALDISPLAYSTARTYPOSDEALER = 85;
    public const float RESULTSTARTXPOS = -40;
    public const float YPOSOFFUPPERSCREEN = 500;
    public const int SPRITEIDLOSE = 13;
    public const int SPRITEIDWIN = 16;

	public static int DECK_SIZE = 52;

	public static Vector3 SHIFTFORLASTCARD = new Vector3 (0f, 0.13f, 0f);
}
