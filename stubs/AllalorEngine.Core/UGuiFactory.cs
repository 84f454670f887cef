// Replacement of the engine library's UI factory: builds the objects of a screen-space UI on
// the UnityEngine stand-in, which draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace AllalorEngine.UIExtensions {

    public static class UGuiFactory {
        /// <summary>
        /// A canvas whose first child is the root that the UI goes under. The depth orders the
        /// canvas's camera, and there is no camera here.
        /// </summary>
        public static GameObject CreateBaseCanvas(string aName, int aDepth) {
            GameObject tmpCanvas = new GameObject(aName);
            CreateUiObject(aName + "Root", null).transform.SetParent(tmpCanvas.transform);
            return tmpCanvas;
        }

        public static Image CreateImage2D(string aName, RectTransform aParent, Sprite aSprite) {
            Image tmpImage = CreateUiObject(aName, aParent).AddComponent<Image>();
            tmpImage.sprite = aSprite;
            return tmpImage;
        }

        public static Text CreateLabel(string aName, string aText, int aFontSize, RectTransform aParent) {
            Text tmpLabel = CreateUiObject(aName, aParent).AddComponent<Text>();
            tmpLabel.text = aText;
            tmpLabel.fontSize = aFontSize;
            return tmpLabel;
        }

        public static void SnapToAnchorBounds(RectTransform aTransform, Vector2 aMin, Vector2 aMax) {
            aTransform.anchorMin = aMin;
            aTransform.anchorMax = aMax;
        }

        private static GameObject CreateUiObject(string aName, RectTransform aParent) {
            GameObject tmpObject = new GameObject(aName);
            tmpObject.AddComponent<RectTransform>().SetParent(aParent);
            return tmpObject;
        }
    }
}
