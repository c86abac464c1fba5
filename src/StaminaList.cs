/*
 * Holds a static table of 48 ints, indexed 0 to 47, set once before first use.
 */
using UnityEngine;

public class StaminaList {

	public static int[] needStamina;

	static StaminaList() {
		needStamina = new int[]{0,5,5,15,15,15,20,22,22,22,24,24,24,28,28,30,30,30,33,33,33,35,35,35,38,38,38,40,40,40,40,45,45,45,47,47,47,50,50,50,55,55,55,55,55,60,60,60};
	}
}
