/*
 * Vector helpers: tolerance checks of positions and rotations against a target, and sampling of
 * points along the line between two Points. The sampled points go into a shared static buffer.
 * Init must run before GetPointsBetween, which fills TempPoints from index 0 and returns the last
 * index it wrote.
 */
using System;

using UnityEngine;

public class VectorUtils {	
	static float REACH_MARGIN = 0.03f;
	
	static int POINTS_BETWEEN_CAPACITY = 100;
	
	static Point[] m_TempPoints;
	public static Point[] TempPoints {
		get {
			return m_TempPoints;
		}
	}
	
	public static void Init() {
		m_TempPoints = new Point[POINTS_BETWEEN_CAPACITY];
		for (int i = 0; i < m_TempPoints.Length; i++) {
			m_TempPoints[i] = new Point();
		}
	}
	
	public static bool IsNearTargetPosition(Vector3 currentVector, Vector3 targetVector) {
		return IsNearTargetPosition(currentVector, targetVector, REACH_MARGIN);
	}
	
	/// <summary>
	/// Compares absolute values per axis, so sign is ignored, e.g. x -1 and x 1 count as equal; all
	/// three axes must lie within reachMargin.
	/// </summary>
	public static bool IsNearTargetPosition(Vector3 currentVector, Vector3 targetVector, float reachMargin) {
		float currentX = Mathf.Abs(currentVector.x);
		float currentY = Mathf.Abs(currentVector.y);
		float currentZ = Mathf.Abs(currentVector.z);
		float targetX = Mathf.Abs(targetVector.x);
		float targetY = Mathf.Abs(targetVector.y);
		float targetZ = Mathf.Abs(targetVector.z);
		
		if (currentX >= targetX - reachMargin && currentX <= targetX + reachMargin &&
			currentY >= targetY - reachMargin && currentY <= targetY + reachMargin &&
			currentZ >= targetZ - reachMargin && currentZ <= targetZ + reachMargin) {
		
			return true;
		}
			
		return false;
	}
	
	public static bool IsNearTargetRotation(Quaternion currentRotation, Quaternion targetRotation) {
		return IsNearTargetRotation(currentRotation, targetRotation, REACH_MARGIN);
	}
	
	/// <summary>
	/// Checks only the x, y and z parts, by absolute value; the w part is not compared.
	/// </summary>
	public static bool IsNearTargetRotation(Quaternion currentRotation, Quaternion targetRotation, float reachMargin) {
		float currentX = Mathf.Abs(currentRotation.x);
		float currentY = Mathf.Abs(currentRotation.y);
		float currentZ = Mathf.Abs(currentRotation.z);
		float targetX = Mathf.Abs(targetRotation.x);
		float targetY = Mathf.Abs(targetRotation.y);
		float targetZ = Mathf.Abs(targetRotation.z);
		
		if (currentX >= targetX - reachMargin && currentX <= targetX + reachMargin &&
			currentY >= targetY - reachMargin && currentY <= targetY + reachMargin &&
			currentZ >= targetZ - reachMargin && currentZ <= targetZ + reachMargin) {
		
			return true;
		}
			
		return false;
	}
	
    public static int GetPointsBetween(Point a, Point b) {
		return GetPointsBetween(a, b, 1);
	}
	
	/// <summary>
	/// Samples every margin units from a toward b, e.g. (0,0) to (3,4) with margin 1 stores five
	/// points at distances 0 to 4 and returns 4. Equal points store none and return -1, and at most
	/// 100 points are stored. margin must be positive, since at zero i never grows.
	/// </summary>
	public static int GetPointsBetween(Point a, Point b, int margin) {
		
		double lengthHypo = LengthOfHypotenuse(a, b);
        
        m_TempVector1.X = a.X;
        m_TempVector1.Y = a.Y;
        m_TempVector2.X = b.X;
        m_TempVector2.Y = b.Y;
        
		int count = -1;
		for (int i = 0; i < lengthHypo; i += margin) {
			if (count < POINTS_BETWEEN_CAPACITY - 1) {
				count++;
				
				Point point = CalculatePoint(m_TempVector1, m_TempVector2, i);
		        m_TempPoints[count] = point;
			}
		}

        return count;
    }

    public static double LengthOfHypotenuse(Point a, Point b) {
        double t1 = Math.Pow(a.X - b.X, 2);
        double t2 = Math.Pow(a.Y - b.Y, 2);
        return Math.Sqrt(t1 + t2);
    }
    
    static AdvancedVector2 m_TempVector1 = new AdvancedVector2();
    static AdvancedVector2 m_TempVector2 = new AdvancedVector2();
    
    static Point CalculatePoint(AdvancedVector2 a, AdvancedVector2 b, int distance) {
        // Under AdvancedVector2 subtraction diff holds b minus a, so each step goes from a toward
        // b; the result is truncated to whole numbers.
        var diff = a - b;
        Point point = (Point)(a + diff.UnitVector * distance);
        
        return point;
    }
}
