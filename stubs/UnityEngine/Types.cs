// Stand-in for the Unity engine: its value types, assets and inspector attributes, as plain data.
// Nothing is rendered.
using System;

namespace UnityEngine {

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float aR, float aG, float aB, float aA) {
            r = aR;
            g = aG;
            b = aB;
            a = aA;
        }

        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float aX, float aY) {
            x = aX;
            y = aY;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float aX, float aY, float aWidth, float aHeight) {
            x = aX;
            y = aY;
            width = aWidth;
            height = aHeight;
        }
    }

    public struct Resolution {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Mathf {
        public static int Min(int aA, int aB) { return Math.Min(aA, aB); }
        public static float Min(float aA, float aB) { return Math.Min(aA, aB); }
        public static int Max(int aA, int aB) { return Math.Max(aA, aB); }
        public static float Max(float aA, float aB) { return Math.Max(aA, aB); }
    }

    public enum RuntimePlatform {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }

    public enum TextureFormat {
        RGBA32
    }

    public enum TextAnchor {
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight
    }

    // Textures and sprites live on the graphics card under the engine; there is none here.
    public class Texture2D : Object {
        public Texture2D(int aWidth, int aHeight, TextureFormat aFormat, bool aMipChain) { }

        /// <summary>
        /// SetPixels and Apply keep nothing in this stub, while Unity's write the pixel block into
        /// the texture and upload it to the graphics card.
        /// </summary>
        public void SetPixels(int aX, int aY, int aBlockWidth, int aBlockHeight, Color[] aColors) { }

        public void Apply() { }
    }

    public class Sprite : Object {
        /// <summary>
        /// The texture, rect and pivot are ignored and an empty Sprite comes back, where Unity
        /// builds the sprite from that region of the texture.
        /// </summary>
        public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot) {
            return new Sprite();
        }
    }

    public class Font : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        /// <summary>
        /// The header text is dropped here; Unity shows it above the field in the inspector.
        /// </summary>
        public HeaderAttribute(string aHeader) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string aTooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute {
        public RangeAttribute(float aMin, float aMax) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponentAttribute : Attribute { }
}
