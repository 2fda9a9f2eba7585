#region Using Directives

using UnityEngine;

#endregion
/// <summary>
/// This file contains the functions that you can use to create
/// a perlin noise. You can use PerlinNoise1D to get a 1 dimension
/// perlin noise. PerlinNoise2D to get a 2 dimensions perlin noise and
/// PerlinNoise3D to get a 3 dimensions perlin noise.
/// </summary>
public static class PerlinNoise
{
    #region Member Data

    /// <summary>
    /// Not read in the shown code; every interpolation uses the cosine form.
    /// </summary>
    const bool LINEAR_INTERPOLATION = false;

    // The Persistence value of the noise, this is the value
    // that will be multiplied at the end of each Octave.
    // Most of the time values from 0.1 to 0.4 give very good results.
    const float PERSISTENCE = 0.1f;

    // The Number of Octaves, from this value depends the smooth
    // value of the noise.
    const int NUMBER_OF_OCTAVES = 8;

    #endregion

    #region Signal Creation Methods

    /// <summary>
    /// Returns the 1 dimension float of a noise
    /// </summary>
    /// <param name="x">Value used as a base to calculate the perlin noise</param>
    /// <returns>Single precision float result of the perlin noise</returns>
    public static float PerlinNoise1D(float x)
    {
        float total = 0;
        
        for (int i = 0; i < NUMBER_OF_OCTAVES; i++)
        {
            // Each octave doubles the frequency and multiplies the amplitude by PERSISTENCE; with
            // 0.1 the weights are 1, 0.1, 0.01 and so on, so the first octave dominates.
            float frequency = Mathf.Pow(2, i);
            float amplitude = Mathf.Pow(PERSISTENCE, i);

            total += InterpolatedNoise1(x * frequency) * amplitude;
        }

        return total;
    }

    /// <summary>
    /// Returns the 2 dimensions float of a noise
    /// </summary>
    /// <param name="x">Base value to calculate the perlin noise</param>
    /// <param name="y">Base value to calculate the perlin noise</param>
    /// <returns>Single precision float result of the perlin noise</returns>
    public static float PerlinNoise2D(float x, float y)
    {
        float total = 0;

        for (int i = 0; i < NUMBER_OF_OCTAVES; i++)
        {
            float frequency = Mathf.Pow(2, i);
            float amplitude = Mathf.Pow(PERSISTENCE, i);

            total += InterpolatedNoise2(x * frequency, y * frequency) * amplitude;
        }

        return total;
    }

    /// <summary>
    /// Returns the 3 dimensions float of a noise
    /// </summary>
    /// <param name="x">Base value to calculate the perlin noise</param>
    /// <param name="y">Base value to calculate the perlin noise</param>
    /// <param name="z">Base value to calculate the perlin noise</param>
    /// <returns>Single precision float result of the perlin noise</returns>
    public static float PerlinNoise3D(float x, float y, float z)
    {
        float total = 0;

        for (int i = 0; i < NUMBER_OF_OCTAVES; i++)
        {
            float frequency = Mathf.Pow(2, i);
            float amplitude = Mathf.Pow(PERSISTENCE, i);

            total += InterpolatedNoise3(x * frequency, y * frequency, z * frequency) * amplitude;
        }

        return total;
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Calculates the 1 dimennsion float noise
    /// </summary>
    /// <param name="x">Base value to calculate the float noise</param>
    /// <returns>Returns the result of the noise</returns>
    private static float Noise1(int x)
    {
        // Integer hash of the lattice point; the multiplications wrap on overflow, and masking
        // with 0x7fffffff keeps t non-negative.
        x = (x << 13) ^ x;
        int t = (x * (x * x * 15731 + 789221) + 1376312589) & 0x7fffffff;

        // t lies in 0 to 2^31-1, so dividing by 2^30 gives 0 to about 2, and the result lies in
        // about -1 to 1.
        return 1.0f - ((float)t) / 1073741824.0f;
    }

    /// <summary>
    /// Calculates the 2 dimensions float noise
    /// </summary>
    /// <param name="x">Base value to calculate the noise</param>
    /// <param name="y">Base value to calculate the noise</param>
    /// <returns>Returns the result of the noise</returns>
    private static float Noise2(int x, int y)
    {
        // Folds two coordinates into one integer with the prime 57 so that x and y do not simply
        // swap.
        int t = x + y * 57;
        t = (t << 13) ^ t;
        int v = (t * (t * t * 15731 + 789221) + 1376312589) & 0x7fffffff;

        return 1.0f - ((float)v) / 1073741824.0f;
    }

    /// <summary>
    /// Calculates the 3 dimensions float noise
    /// </summary>
    /// <param name="x">Base value to calculate the noise</param>
    /// <param name="y">Base value to calculate the noise</param>
    /// <param name="z">Base value to calculate the noise</param>
    /// <returns>Returns the result of the noise</returns>
    private static float Noise3(int x, int y, int z)
    {
        int t = x + y * 53 + z * 389;
        t = (t << 13) ^ t;
        int v = (t * (t * t * 15731 + 789221) + 1376312589) & 0x7fffffff;

        return 1.0f - ((float)v) / 1073741824.0f;
    }

    /// <summary>
    /// Calculates the 1 dimension smoothed noise
    /// </summary>
    /// <param name="x">Base value to calculate the smoothed noise</param>
    /// <returns>Returns the result of the smoothed noise</returns>
    private static float SmoothedNoise1(int x)
    {
        // Weights 1/2 + 1/4 + 1/4 sum to 1, keeping the range of Noise1.
        return Noise1(x) / 2f + Noise1(x-1) / 4f + Noise1(x+1) / 4f;
    }

    /// <summary>
    /// Calculates the 2 dimensions smoothed noise
    /// </summary>
    /// <param name="x">Base value to calculate the smoothed noise</param>
    /// <param name="y">Base value to calculate the smoothed noise</param>
    /// <returns>Returns the result of the smoothed noise</returns>
    private static float SmoothedNoise2(int x, int y)
    {
        // Weights 4/16 + 4/8 + 1/4 sum to 1.
        float corners = (Noise2(x - 1, y - 1) + Noise2(x + 1, y - 1) + Noise2(x - 1, y + 1) + Noise2(x + 1, y + 1)) / 16f;
        float sides = (Noise2(x - 1, y) + Noise2(x + 1, y) + Noise2(x, y - 1) + Noise2(x, y + 1)) / 8f;
        float center = (Noise2(x, y)) / 4f;

        return corners + sides + center;
    }

    /// <summary>
    /// Calculates the 3 dimensions smoothed noise
    /// </summary>
    /// <param name="x">Base value to calculate the smoothed noise</param>
    /// <param name="y">Base value to calculate the smoothed noise</param>
    /// <param name="z">Base value to calculate the smoothed noise</param>
    /// <returns>Calculates the result of the smoothed noise</returns>
    private static float SmoothedNoise3(int x, int y, int z)
    {
        // Weights 1/4, 6/12 and 12/48 sum to 1.
        float corners1 = Noise3(x, y, z) / 4f;
        float sides1 = (Noise3(x-1, y, z) + Noise3(x+1, y, z) + Noise3(x, y+1, z) + Noise3(x, y-1, z) + Noise3(x, y, z-1) + Noise3(x, y, z+1)) / 12f;
        float corners2 = (Noise3(x + 1, y, z-1) + Noise3(x - 1, y, z-1) + Noise3(x, y + 1, z-1) + Noise3(x, y - 1, z-1) + Noise3(x + 1, y, z + 1) + Noise3(x - 1, y, z + 1) + Noise3(x, y + 1, z + 1) + Noise3(x, y - 1, z + 1) + Noise3(x + 1, y + 1, z) + Noise3(x - 1, y + 1, z) + Noise3(x - 1, y - 1, z) + Noise3(x + 1, y - 1, z)) / 48f;

        return corners1 + sides1 + corners2;
    }

    /// <summary>
    /// Generates the linear interpolation between the a and b position
    /// </summary>
    /// <param name="a">The start position</param>
    /// <param name="b">The end position</param>
    /// <param name="x">The value to interpolate</param>
    /// <returns>Returns the result of the linear interpolation</returns>
    private static float LinearInterpolate(float a, float b, float x)
    {
        return a * (1f - x) + b * x;
    }

    /// <summary>
    /// Generates the cosine interpolation between the a and b position
    /// </summary>
    /// <param name="a">The start position</param>
    /// <param name="b">The end position</param>
    /// <param name="x">The value to interpolate</param>
    /// <returns>Returns the result of the cosine interpolation</returns>
    private static float CosineInterpolate(float a, float b, float x)
    {
        float ft = x * Mathf.PI;
        // f eases from 0 at x = 0 to 1 at x = 1 along half a cosine; at x = 0.5, f = 0.5.
        float f = (1f - Mathf.Cos(ft)) * 0.5f;

        return a*(1f-f) + b*f;
    }

    /// <summary>
    /// Calculates the 1 dimension of the interpolated noise
    /// </summary>
    /// <param name="x">The base value to calculate the interpolated noise</param>
    /// <returns>Returns the result of a 1 dimension interpolated noise</returns>
    private static float InterpolatedNoise1(float x)
    {
        // Flooring keeps the fraction in 0 to 1 for negative x as well (x = -1.25
        // gives intx = -2, fracx = 0.75), so the cell used is the one below.
        int intx = Mathf.FloorToInt(x);
        float fracx = x - intx;

        float s = SmoothedNoise1(intx);
        float t = SmoothedNoise1(intx + 1);

        return CosineInterpolate(s, t, fracx);
    }

    /// <summary>
    /// Calculates the 2 dimension of the interpolated noise
    /// </summary>
    /// <param name="x">The base value to calculate the interpolated noise</param>
    /// <param name="y">The base value to calculate the interpolated noise</param>
    /// <returns>Returns the result of the 2 dimensions interpolated noise</returns>
    private static float InterpolatedNoise2(float x, float y)
    {
        int intx = Mathf.FloorToInt(x);
        float fracx = x - intx;
        int inty = Mathf.FloorToInt(y);
        float fracy = y - inty;

        float s1 = SmoothedNoise2(intx,inty);
        float s2 = SmoothedNoise2(intx+1,inty);
        float s3 = SmoothedNoise2(intx, inty+1);
        float s4 = SmoothedNoise2(intx+1,inty+1);

        float i1 = CosineInterpolate(s1, s2, fracx);
        float i2 = CosineInterpolate(s3, s4, fracx);

        return CosineInterpolate(i1, i2, fracy);
    }

    /// <summary>
    /// Calculates the 3 dimension of the interpolated noise
    /// </summary>
    /// <param name="x">The base value to calculate the interpolated noise</param>
    /// <param name="y">The base value to calculate the interpolated noise</param>
    /// <param name="z">The base value to calculate the interpolated noise</param>
    /// <returns>Returns the result of the 3 dimensions interpolated noise</returns>
    private static float InterpolatedNoise3(float x, float y, float z)
    {
        int intx = Mathf.FloorToInt(x);
        float fracx = x - intx;
        int inty = Mathf.FloorToInt(y);
        float fracy = y - inty;
        int intz = Mathf.FloorToInt(z);
        float fracz = z - intz;

        float s1 = SmoothedNoise3(intx, inty, intz);
        float s2 = SmoothedNoise3(intx+1, inty, intz);
        float s3 = SmoothedNoise3(intx, inty+1, intz);
        float s4 = SmoothedNoise3(intx+1, inty+1, intz);

        float s5 = SmoothedNoise3(intx, inty, intz+1);
        float s6 = SmoothedNoise3(intx+1, inty, intz+1);
        float s7 = SmoothedNoise3(intx, inty+1, intz+1);
        float s8 = SmoothedNoise3(intx+1, inty+1, intz+1);

        float i1 = CosineInterpolate(s1, s2, fracx);
        float i2 = CosineInterpolate(s3, s4, fracx);
        float i3 = CosineInterpolate(i1, i2, fracy);

        float i4 = CosineInterpolate(s5, s6, fracx);
        float i5 = CosineInterpolate(s7, s8, fracx);
        float i6 = CosineInterpolate(i4, i5, fracy);

        return CosineInterpolate(i3, i6, fracz);
    }

    #endregion
}
