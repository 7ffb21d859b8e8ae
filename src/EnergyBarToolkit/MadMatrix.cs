/*
 * Composes translations, rotations and scales onto a Unity 4x4 matrix in place; the float and
 * Euler overloads only convert their arguments and forward them.
 */
using UnityEngine;

namespace EnergyBarToolkit {
	public class MadMatrix {

		public static void Translate(ref Matrix4x4 matrix, float x, float y, float z) {
			Translate(ref matrix, new Vector3(x, y, z));
		}

		public static void Translate(ref Matrix4x4 matrix, Vector3 vector) {
			// The new step is multiplied on the left, so it acts after everything already in the
			// matrix; starting from identity, Translate(1,0,0) then Scale(2,2,2) sends the origin
			// to (2,0,0), not (1,0,0).
			matrix = Matrix4x4.TRS(
				vector,
				Quaternion.identity,
				Vector3.one
			) * matrix;
		}

		public static void Rotate(ref Matrix4x4 matrix, float x, float y, float z) {
			Rotate(ref matrix, Quaternion.Euler(x, y, z));
		}

		public static void Rotate(ref Matrix4x4 matrix, Vector3 vector) {
			Rotate(ref matrix, Quaternion.Euler(vector));
		}

		public static void Rotate(ref Matrix4x4 matrix, Quaternion quaternion) {
			matrix = Matrix4x4.TRS(
				Vector3.zero,
				quaternion,
				Vector3.one
			) * matrix;
		}

		public static void Scale(ref Matrix4x4 matrix, float x, float y, float z) {
			Scale(ref matrix, new Vector3(x, y, z));
		}

		public static void Scale(ref Matrix4x4 matrix, Vector3 vector) {
			matrix = Matrix4x4.TRS(
				Vector3.zero,
				Quaternion.identity,
				vector
			) * matrix;
		}

	}
}
