using UnityEngine;
using System.Linq;

public static class Vector2Extensions
{
	public struct Point
	{
		public short x;
		public short y;
		
		public Point(short aX, short aY)
		{
			x = aX;
			y = aY;
		}

		/// <summary>
		/// Casting to short wraps values outside its range, so 40000 becomes -25536.
		/// </summary>
		public Point(int aX, int aY)
			: this((short)aX, (short)aY)
		{}
	}

	/// <summary>
	/// f = 1 returns pt1 and f = 0 returns pt2, the reverse of Lerp. For example, f = 0.25 gives
	/// 0.25*pt1 + 0.75*pt2.
	/// </summary>
	public static Vector2 Interpolate(Vector2 pt1, Vector2 pt2, float f)
	{
		float xresult = (f * pt1.x) + (1 - f) * pt2.x;
		float yresult = (f * pt1.y) + (1 - f) * pt2.y;
		return new Vector2(xresult, yresult);
	}

	/// <summary>
	/// Bresenham line. The loops stop one step before (x1, y1), so that end pixel is not drawn.
	/// SetPixel only changes CPU data until Texture2D.Apply is called.
	/// </summary>
	public static void DrawLine(this Texture2D tex, int x0, int y0, int x1, int y1, Color col)
	{
		//from http://roguebasin.roguelikedevelopment.org/index.php?title=Bresenham's_Line_Algorithm#C
		int dy = y1 - y0;
		int dx = x1 - x0;
		int stepx, stepy;

		if (dy < 0) { dy = -dy;  stepy = -1; } else { stepy = 1; }
		if (dx < 0) { dx = -dx;  stepx = -1; } else { stepx = 1; }
		dy <<= 1;                                    // dy is now 2*dy
		dx <<= 1;                                    // dx is now 2*dx

		float fraction = 0;

		tex.SetPixel(x0, y0, col);

		if (dx > dy) {
			fraction = dy - (dx >> 1);                   // same as 2*dy - dx
			while (Mathf.Abs(x0 - x1) > 1) {
				if (fraction >= 0) {
					y0 += stepy;
					fraction -= dx;                     // same as fraction -= 2*dx
				}
				x0 += stepx;
				fraction += dy;                       // same as fraction += 2*dy
				tex.SetPixel(x0, y0, col);
			}
		} else {
			fraction = dx - (dy >> 1);
			while (Mathf.Abs(y0 - y1) > 1) {
				if (fraction >= 0) {
					x0 += stepx;
					fraction -= dy;
				}
				y0 += stepy;
				fraction += dx;
				tex.SetPixel(x0, y0, col);
			}   
		}
	}

	/// <summary>
	/// Even-odd scanline fill. Each row collects edge crossings, sorts them, and fills between
	/// pairs. Each edge crosses a row at most once, so pointCount slots are enough.
	/// </summary>
	public static void FillPolygon(this Texture2D texture, Vector2[] points, Color color)
	{
		int maximumY = (int)points.Max(p => p.y);
		int minimumY = (int)points.Min(p => p.y);
		int minimumX = (int)points.Min(p => p.x);
		int maximumX = (int)points.Max(p => p.x);

		int pointCount = points.Count();
		int pointReference = pointCount;
		float[] pY = points.Select(p => p.y).ToArray();
		float[] pX = points.Select(p => p.x).ToArray();

		int[] nodeX = new int[pointCount];

		//  Loop through the rows of the image.
		for (int pixelY = minimumY; pixelY <= maximumY; pixelY++)
		{
			//  Build a list of nodes.
			int nodes = 0;
			int j = (pointReference - 1);
			for (int i = 0; i < pointReference; i++)
			{
				if (pY[i] < pixelY && pY[j] >= pixelY || pY[j] < pixelY && pY[i] >= pixelY)
				{
					// Measured from the edge's lower end, so two polygons sharing the edge get the
					// same crossing whichever way round they go.
					int lo = pY[i] < pY[j] ? i : j, hi = lo == i ? j : i;
					nodeX[nodes++] = (int)(pX[lo] + (pixelY - pY[lo]) / (pY[hi] - pY[lo]) * (pX[hi] - pX[lo]));
				}
				j = i;
			}

			//  Sort the nodes, via a simple Bubble sort.
			int nodeSwap;
			int i2 = 0;
			// After a swap the index steps back one place, so the list is fully ordered when it
			// reaches the end.
			while (i2 < nodes - 1)
			{
				if (nodeX[i2] > nodeX[i2 + 1])
				{
					nodeSwap = nodeX[i2];
					nodeX[i2] = nodeX[i2 + 1];
					nodeX[i2 + 1] = nodeSwap;
					if (i2 != 0)
						i2--;
				}
				else
					i2++;
			}

			//  Fill the pixels between node pairs.
			for (int i = 0; i < nodes; i += 2)
			{
				// Spans are clamped to the polygon's bounding box. The right crossing pixel itself
				// is not filled.
				if (nodeX[i] >= maximumX)
					break;
				if (nodeX[i + 1] > minimumX)
				{
					if (nodeX[i] < minimumX)
						nodeX[i] = minimumX ;
					if (nodeX[i + 1] > maximumX)
						nodeX[i + 1] = maximumX;
					for (j = nodeX[i]; j < nodeX[i + 1]; j++)
					{
						texture.SetPixel(j, pixelY, color);
					}
				}
			}
		}
	}
}
