/*
 * A co-op enemy weapon that adds nothing to EwpBasic.
 */
using UnityEngine;

public class CoopEnemyWeapon : EwpBasic {
}
