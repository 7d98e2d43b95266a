/*
 * Plain record for one grid cell in a path search: x and z, three distance values and a link to a
 * parent node.
 */
using UnityEngine;

class AiNode {
    public int x;
    public int z;
    public float totalDistance;
    public float crowDistance;
    public float expectedDistance;
    public AiNode parent;

    /// <summary>
    /// Takes expectedDistance before crowDistance, the reverse of the field order.
    /// </summary>
    public AiNode(int x, int z, float totalDistance, float expectedDistance, float crowDistance, AiNode parent) {
        this.x = x;
        this.z = z;
        this.totalDistance = totalDistance;
        this.crowDistance = crowDistance;
        this.expectedDistance = expectedDistance;
        this.parent = parent;
    }
}
