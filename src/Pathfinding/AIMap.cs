using System;
using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR.Pathfinding
{
	/// <summary>
	/// A grid of CellSize cells over the ground plane, from Origin along +x and +z.
	/// </summary>
	[Serializable]
	public class AIMap
	{
		public Vector3 Origin;
		public int Width;
		public int Height;
		public float CellSize = 1f;

		/// <summary>
		/// The world position of every grid point that the ground tester accepts.
		/// </summary>
		public List<Vector3> GetAllWorldGridPoints(IGroundTester groundTester)
		{
			var points = new List<Vector3>();
			for (int x = 0; x < this.Width; ++x)
			{
				for (int y = 0; y < this.Height; ++y)
				{
					Vector3 point = this.Origin + new Vector3(x * this.CellSize, 0, y * this.CellSize);
					if (groundTester.IsGround(point))
					{
						points.Add(point);
					}
				}
			}
			return points;
		}

		public VectorI2 WorldToGrid(Vector3 pos)
		{
			return new VectorI2(Mathf.RoundToInt((pos.x - this.Origin.x) / this.CellSize), Mathf.RoundToInt((pos.z - this.Origin.z) / this.CellSize));
		}
	}

	public struct VectorI2
	{
		public int x;
		public int y;

		public VectorI2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public interface IGroundTester
	{
		bool IsGround(Vector3 pos);
	}

	public interface IPathfinder
	{
	}
}
