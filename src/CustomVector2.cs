using UnityEngine;

/// <summary>
/// Userful component to store a 2D position+flag
/// </summary>
[System.Serializable]
public class CustomVector2 {
	/// <summary>
	/// Holds only the ground-plane coordinates; ToVector3 always puts y at 0.
	/// </summary>
	public float X;
	public float Z;
	public bool Occupied;

	public CustomVector2(float x, float z, bool occupied) {
		X = x;
		Z = z;
		Occupied = occupied;
	}

	public CustomVector2(Vector3 vector, bool occupied) {
		X = vector.x;
		Z = vector.z;
		Occupied = occupied;
	}

	public Vector3 ToVector3() {
		return new Vector3(X, 0, Z);
	}
}
