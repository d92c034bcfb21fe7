/*
 * Plain holder for one integer score.
 */
using UnityEngine;

public class highScore {

	public int score { get; set; }
}
