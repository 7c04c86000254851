using System;
using UnityEngine;

// The start: loads the game's scene, then plays one typed command a line until the input ends or the game quits.
GameScene theScene = new GameScene();
Console.Write(theScene.Run());
string theLine;
while (!Application.hasQuit && (theLine = Console.ReadLine()) != null)
    Console.Write(theScene.Command(theLine));
