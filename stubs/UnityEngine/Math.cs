// Stand-in of the Unity engine for running the game here: vectors, rotations, rectangles, colours and random numbers.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float a_x, float a_y){
			x = a_x;
			y = a_y;
		}

		public static Vector2 zero {
			get { return new Vector2(0, 0); }
		}

		public static implicit operator Vector3(Vector2 a_vector){
			return new Vector3(a_vector.x, a_vector.y, 0);
		}

		public static implicit operator Vector2(Vector3 a_vector){
			return new Vector2(a_vector.x, a_vector.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float a_x, float a_y, float a_z){
			x = a_x;
			y = a_y;
			z = a_z;
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one {
			get { return new Vector3(1, 1, 1); }
		}

		public float sqrMagnitude {
			get { return x * x + y * y + z * z; }
		}

		public Vector3 normalized {
			// A zero vector divides by zero and gives NaN components here, unlike Unity, which
			// returns the zero vector for very short vectors.
			get { return this / (float)Math.Sqrt(sqrMagnitude); }
		}

		public static float Dot(Vector3 a_left, Vector3 a_right){
			return a_left.x * a_right.x + a_left.y * a_right.y + a_left.z * a_right.z;
		}

		public static Vector3 Cross(Vector3 a_left, Vector3 a_right){
			return new Vector3(a_left.y * a_right.z - a_left.z * a_right.y, a_left.z * a_right.x - a_left.x * a_right.z, a_left.x * a_right.y - a_left.y * a_right.x);
		}

		public static Vector3 operator +(Vector3 a_left, Vector3 a_right){
			return new Vector3(a_left.x + a_right.x, a_left.y + a_right.y, a_left.z + a_right.z);
		}

		public static Vector3 operator -(Vector3 a_left, Vector3 a_right){
			return new Vector3(a_left.x - a_right.x, a_left.y - a_right.y, a_left.z - a_right.z);
		}

		public static Vector3 operator -(Vector3 a_vector){
			return new Vector3(-a_vector.x, -a_vector.y, -a_vector.z);
		}

		public static Vector3 operator *(Vector3 a_vector, float a_scale){
			return new Vector3(a_vector.x * a_scale, a_vector.y * a_scale, a_vector.z * a_scale);
		}

		public static Vector3 operator /(Vector3 a_vector, float a_scale){
			return new Vector3(a_vector.x / a_scale, a_vector.y / a_scale, a_vector.z / a_scale);
		}
	}

	public struct Vector4 {
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float a_x, float a_y, float a_z, float a_w){
			x = a_x;
			y = a_y;
			z = a_z;
			w = a_w;
		}

		public float this[int a_index] {
			get {
				switch(a_index){
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
				}
				throw new IndexOutOfRangeException("Invalid Vector4 index");
			}
			set {
				switch(a_index){
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index");
				}
			}
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float a_x, float a_y, float a_z, float a_w){
			x = a_x;
			y = a_y;
			z = a_z;
			w = a_w;
		}

		public static Quaternion identity {
			get { return new Quaternion(0, 0, 0, 1); }
		}

		/// <summary>
		/// Degrees; as in Unity, z is applied first, then x, then y.
		/// </summary>
		public static Quaternion Euler(float a_x, float a_y, float a_z){
			return AngleAxis(a_y, new Vector3(0, 1, 0)) * AngleAxis(a_x, new Vector3(1, 0, 0)) * AngleAxis(a_z, new Vector3(0, 0, 1));
		}

		public static Quaternion FromToRotation(Vector3 a_from, Vector3 a_to){
			Vector3 from = a_from.normalized;
			Vector3 to = a_to.normalized;
			float dot = Vector3.Dot(from, to);
			if(dot < -0.999999f){
				// Opposite directions: half a turn about any axis square to them.
				Vector3 axis = Vector3.Cross(new Vector3(1, 0, 0), from);
				if(axis.sqrMagnitude < 0.000001f){
					axis = Vector3.Cross(new Vector3(0, 1, 0), from);
				}
				return AngleAxis(180, axis);
			}
			Vector3 cross = Vector3.Cross(from, to);
			Quaternion rotation = new Quaternion(cross.x, cross.y, cross.z, 1 + dot);
			float length = (float)Math.Sqrt(rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w);
			return new Quaternion(rotation.x / length, rotation.y / length, rotation.z / length, rotation.w / length);
		}

		private static Quaternion AngleAxis(float a_degrees, Vector3 a_axis){
			Vector3 axis = a_axis.normalized;
			double half = a_degrees * Math.PI / 360;
			float sin = (float)Math.Sin(half);
			return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b){
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Matrix4x4 {
		/// <summary>
		/// Cells live in an array, so once a matrix has been written, a copy of it shares the cells
		/// and writing one changes the other, unlike Unity's Matrix4x4, which copies its sixteen
		/// values.
		/// </summary>
		private float[] m_values;

		public float this[int a_row, int a_column] {
			get { return m_values == null ? 0 : m_values[a_row * 4 + a_column]; }
			set {
				if(m_values == null){
					m_values = new float[16];
				}
				m_values[a_row * 4 + a_column] = value;
			}
		}

		/// <summary>
		/// Translation, rotation and scale: the matrix of scaling, then rotating, then moving.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 a_position, Quaternion a_rotation, Vector3 a_scale){
			float x = a_rotation.x, y = a_rotation.y, z = a_rotation.z, w = a_rotation.w;
			float[,] rotation = {
				{ 1 - 2 * (y * y + z * z), 2 * (x * y - z * w), 2 * (x * z + y * w) },
				{ 2 * (x * y + z * w), 1 - 2 * (x * x + z * z), 2 * (y * z - x * w) },
				{ 2 * (x * z - y * w), 2 * (y * z + x * w), 1 - 2 * (x * x + y * y) } };
			float[] scale = { a_scale.x, a_scale.y, a_scale.z };
			float[] position = { a_position.x, a_position.y, a_position.z };
			Matrix4x4 matrix = new Matrix4x4();
			for(int row = 0; row < 3; row++){
				for(int column = 0; column < 3; column++){
					matrix[row, column] = rotation[row, column] * scale[column];
				}
				matrix[row, 3] = position[row];
			}
			matrix[3, 3] = 1;
			return matrix;
		}

		/// <summary>
		/// Gauss-Jordan elimination; a singular matrix gives the zero matrix, as in Unity.
		/// </summary>
		public Matrix4x4 inverse {
			get {
				double[,] work = new double[4, 8];
				for(int row = 0; row < 4; row++){
					for(int column = 0; column < 4; column++){
						work[row, column] = this[row, column];
					}
					work[row, row + 4] = 1;
				}
				for(int pivot = 0; pivot < 4; pivot++){
					int best = pivot;
					for(int row = pivot + 1; row < 4; row++){
						if(Math.Abs(work[row, pivot]) > Math.Abs(work[best, pivot])){
							best = row;
						}
					}
					if(Math.Abs(work[best, pivot]) < 1e-12){
						return new Matrix4x4();
					}
					for(int column = 0; column < 8; column++){
						double swap = work[pivot, column];
						work[pivot, column] = work[best, column];
						work[best, column] = swap;
					}
					double divisor = work[pivot, pivot];
					for(int column = 0; column < 8; column++){
						work[pivot, column] /= divisor;
					}
					for(int row = 0; row < 4; row++){
						double factor = work[row, pivot];
						if(row != pivot && factor != 0){
							for(int column = 0; column < 8; column++){
								work[row, column] -= factor * work[pivot, column];
							}
						}
					}
				}
				Matrix4x4 result = new Matrix4x4();
				for(int row = 0; row < 4; row++){
					for(int column = 0; column < 4; column++){
						result[row, column] = (float)work[row, column + 4];
					}
				}
				return result;
			}
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;

		public static float Abs(float a_value){
			return Math.Abs(a_value);
		}

		public static float Sin(float a_radians){
			return (float)Math.Sin(a_radians);
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float a_x, float a_y, float a_width, float a_height){
			x = a_x;
			y = a_y;
			width = a_width;
			height = a_height;
		}

		public float xMax {
			get { return x + width; }
			set { width = value - x; }
		}

		public float yMax {
			get { return y + height; }
			set { height = value - y; }
		}

		public bool Contains(Vector2 a_point){
			return a_point.x >= x && a_point.x < xMax && a_point.y >= y && a_point.y < yMax;
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float a_r, float a_g, float a_b, float a_a){
			r = a_r;
			g = a_g;
			b = a_b;
			a = a_a;
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
	}

	public static class Random {
		private static System.Random m_random = new System.Random();

		public static int seed {
			// The seed can only be set here, while Unity also lets it be read.
			set { m_random = new System.Random(value); }
		}

		/// <summary>
		/// From 0 to 1, both included.
		/// </summary>
		public static float value {
			get { return m_random.Next(int.MaxValue) / (float)(int.MaxValue - 1); }
		}

		/// <summary>
		/// The maximum is excluded.
		/// </summary>
		public static int RandomRange(int a_min, int a_max){
			return a_max <= a_min ? a_min : m_random.Next(a_min, a_max);
		}

		/// <summary>
		/// The maximum is included.
		/// </summary>
		public static float RandomRange(float a_min, float a_max){
			return a_min + value * (a_max - a_min);
		}
	}
}
