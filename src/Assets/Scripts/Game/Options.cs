using UnityEngine;

public class GameOptions 
{
}
