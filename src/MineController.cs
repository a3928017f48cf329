/*
 * A trap that inherits all its behaviour from TrapController unchanged.
 */
using UnityEngine;

public class MineController : TrapController{
}
