// The start: does Unity's part for the game's scripts, then turns typed commands into a player's taps
// and clicks, one a line (see README.md).
using System;

Player.Start();
string line;
while ((line = Console.ReadLine()) != null && Player.Run(line))
{
}
Player.Quit();
