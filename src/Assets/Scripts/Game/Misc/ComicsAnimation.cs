/*
 * Holds an inspector reference to an Animation for other components to use.
 */
using UnityEngine;

public class ComicsAnimation : MonoBehaviour
{
	public Animation mComics;
}
