/*
 * Small helpers: copy-and-modify setters for Unity vectors and colors, a quaternion built from an
 * angle and axis, a world-to-canvas converter, a serializable three-float vector with
 * comma-separated text, and number wrappers that store their value minus a random offset and add
 * it back on each read. The setters write through shared static scratch fields and return a copy.
 */
using System;
using UnityEngine;

#region Variable Extentions
public static class Extentions
{
    /// <summary>
    /// Scratch values shared by all setters; each call overwrites them, so they only hold the
    /// latest result.
    /// </summary>
    public static Vector3 tmp_vect3;
    public static Vector2 tmp_vect2;
    public static Color tmp_color;

    /// <summary>
    /// Vector3 is a struct, so callers must assign the returned copy back, e.g. transform.position
    /// = transform.position.SetY(0).
    /// </summary>
    public static Vector3 SetX(this Vector3 trans, float x)
    {
        tmp_vect3 = trans;
        tmp_vect3.x = x;
        return tmp_vect3;
    }
    public static Vector3 SetY(this Vector3 trans, float y)
    {
        tmp_vect3 = trans;
        tmp_vect3.y = y;
        return tmp_vect3;
    }
    public static Vector3 SetZ(this Vector3 trans, float z)
    {
        tmp_vect3 = trans;
        tmp_vect3.z = z;
        return tmp_vect3;
    }
    public static Vector2 SetX(this Vector2 trans, float x)
    {
        tmp_vect2 = trans;
        tmp_vect2.x = x;
        return tmp_vect2;
    }
    public static Vector2 SetY(this Vector2 trans, float y)
    {
        tmp_vect2 = trans;
        tmp_vect2.y = y;
        return tmp_vect2;
    }

    /// <summary>
    /// Reads rgb as r, g, b; fewer than three values throw IndexOutOfRangeException, extras are
    /// ignored, and alpha is kept from the input.
    /// </summary>
    public static Color SetRGB(this Color color, params float[] rgb)
    {
        tmp_color = color;
        tmp_color.r = rgb[0];
        tmp_color.g = rgb[1];
        tmp_color.b = rgb[2];
        return tmp_color;
    }

    public static Color SetAlpha(this Color color, float a)
    {
        tmp_color = color;
        tmp_color.a = a;
        return tmp_color;
    }
}
#endregion

#region Quaternion Extentions
public static class QuaternionExtension
{
    #region -Vector3- 0..1

    /// <summary>
    /// Nonzero axis components become axis times sin(half angle), zero ones keep old's value, and w
    /// becomes cos(half angle). Example: 90 degrees about (0,1,0) gives y and w of about 0.7071,
    /// with x and z left as in old.
    /// </summary>
    public static Quaternion RotateAround(Quaternion old, float angle, Vector3 axis)
    {
        var angle_rad = angle * Mathf.PI / 180f;
        var angle_half = angle_rad / 2f;
        var sin_half = Mathf.Sin(angle_half);
        var cos_half = Mathf.Cos(angle_half);
        old.x = axis.x != 0f ? axis.x * sin_half : old.x;
        old.y = axis.y != 0f ? axis.y * sin_half : old.y;
        old.z = axis.z != 0f ? axis.z * sin_half : old.z;
        old.w = cos_half;
        return old;
    }
    #endregion
}
#endregion

#region Text_Utils
public static class CanvasExtensions
{
    /// <summary>
    /// Scaling viewport coordinates (0 to 1) by the canvas size and subtracting half of it centers
    /// them on the canvas: 1080x1920 with viewport (0.5, 0.75) gives (0, 480). A null camera falls
    /// back to Camera.main.
    /// </summary>
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        var viewport_position = camera.WorldToViewportPoint(world_position);
        var canvas_rect = canvas.GetComponent<RectTransform>();

        return new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f),
                            (viewport_position.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
    }
}
#endregion

#region others
[Serializable]
public class MyVector3
{
    public float x;
    public float y;
    public float z;

    public MyVector3()
    {

    }
    public MyVector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
    public static implicit operator MyVector3(Vector3 v3)
    {
        return new MyVector3(v3.x, v3.y, v3.z);
    }

    public static implicit operator Vector3(MyVector3 vec3)
    {
        return new Vector3(vec3.x, vec3.y, vec3.z);
    }

    /// <summary>
    /// Rounds to at most three decimals and drops trailing zeros, e.g. (1.23456, 2, -0.5) becomes
    /// "1.235,2,-0.5".
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0:0.###},{1:0.###},{2:0.###}", x, y, z);
    }

    /// <summary>
    /// Only checks for exactly three comma-separated parts that each parse as a float; the numbers
    /// are discarded, so Parse must follow to get the vector.
    /// </summary>
    public static bool TryParse(string buffer)
    {
        string[] strs = buffer.Split(',');
        if (strs.Length != 3)
            return false;

        bool success = true;
        for (int i = 0; i < 3; i++)
        {
            float tmp;
            success &= float.TryParse(strs[i], out tmp);
        }
        return success;
    }

    public static MyVector3 Parse(string buffer)
    {
        string[] strs = buffer.Split(',');
        return new MyVector3(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]));
    }
}

public class SDouble
{
    double value;
    int offset;

    double Value
    {
        get
        {
            return this.value + offset;
        }

        set
        {
            // A fresh offset from -123456 to 123455 is drawn on every write, so the stored field
            // changes even when the same value is written again.
            this.offset = UnityEngine.Random.Range(-123456, 123456);
            this.value = value - offset;
        }
    }

    public static implicit operator SDouble(double invalue)
    {
        SDouble tmp = new SDouble();
        tmp.Value = invalue;
        return tmp;
    }

    /// <summary>
    /// Value is private, so these two conversions are the only way to put a number in or take it
    /// out.
    /// </summary>
    public static implicit operator double(SDouble invalue) => invalue.Value;

    public override string ToString()
    {
        return string.Format("{0}", Value);
    }
}

public class SFloat
{
    public SFloat(float value = 0)
    {
        Value = value;
    }

    float _Value;
    int offset;
    public float Value
    {
        get
        {
            return this._Value + offset;
        }

        set
        {
            this.offset = UnityEngine.Random.Range(-123456, 123456);
            this._Value = value - offset;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}", Value);
    }
}

public class SInt
{
    int _Value;
    int offset;

    int Value
    {
        get
        {
            return this._Value + offset;
        }

        set
        {
            this.offset = UnityEngine.Random.Range(-123456, 123456);
            this._Value = value - offset;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}", Value);
    }

    public static implicit operator SInt(int value)
    {
        SInt tmp = new SInt();
        tmp.Value = value;
        return tmp;
    }

    public static implicit operator int(SInt value) => value.Value;
}
#endregion
