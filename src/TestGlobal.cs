/*
 * Holds one static ArrayList shared by all code through the class.
 */
using UnityEngine;
using System.Collections;

public class TestGlobal : MonoBehaviour {
	public static ArrayList globalStaticArray = new ArrayList();
}
