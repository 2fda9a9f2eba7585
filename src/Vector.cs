/*
 * Two double-precision 2D types: Point holds coordinates, and AdvancedVector2 adds length, unit
 * vector, arithmetic and an implicit conversion back to Point.
 */
using System;


public struct Point {
    public Point(double px, double py) {
        X = px;
        Y = py;
    }

    public double X;
    public double Y;

}

/// <summary>
/// Advanced Vector 2 struct in C#
/// </summary>
public struct AdvancedVector2 {
    public AdvancedVector2(Point p)
        : this(p.X, p.Y) {
    }

    public AdvancedVector2(double x, double y) {
        X = x;
        Y = y;
    }

    public double X;
    public double Y;
    
    /// <summary>
    /// A zero-length vector divides 0 by 0, giving NaN components.
    /// </summary>
    public AdvancedVector2 UnitVector { get { return this / this.Length; } }
    
    public double Length {
        get {
            double t1 = Math.Pow(this.X, 2);
            double t2 = Math.Pow(this.Y, 2);
            return Math.Sqrt(t1 + t2);
        }
    }

    public override string ToString() {
        return String.Format("[{0}, {1}]", X, Y);
    }

    /// <summary>
    /// Returns b minus a, so a - b here points from a to b.
    /// </summary>
    public static AdvancedVector2 operator -(AdvancedVector2 a, AdvancedVector2 b) {
        return new AdvancedVector2(b.X - a.X, b.Y - a.Y);
    }

    public static AdvancedVector2 operator +(AdvancedVector2 a, AdvancedVector2 b) {
        return new AdvancedVector2(b.X + a.X, b.Y + a.Y);
    }

    public static AdvancedVector2 operator *(AdvancedVector2 a, double d) {
        return new AdvancedVector2(a.X * d, a.Y * d);
    }

    public static AdvancedVector2 operator /(AdvancedVector2 a, double d) {
        return new AdvancedVector2(a.X / d, a.Y / d);
    }

    /// <summary>
    /// The int casts truncate toward zero, e.g. (2.7, -1.6) becomes (2, -1).
    /// </summary>
    public static implicit operator Point(AdvancedVector2 a) {
        return new Point((int)a.X, (int)a.Y);
    }
}
