// Stand-in for the uCPf colour picker, uCPf.ColorPicker and uCPf.HSV (its UI prefab is not available
// here): a small working replacement that holds the colour and its HSV form and raises OnChange when
// either is set.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace uCPf
{
    [Serializable]
    public struct HSV
    {
        public float h;
        public float s;
        public float v;

        public HSV(float h, float s, float v)
        {
            this.h = h;
            this.s = s;
            this.v = v;
        }

        public static HSV FromColor(Color color)
        {
            float max = Math.Max(color.r, Math.Max(color.g, color.b));
            float min = Math.Min(color.r, Math.Min(color.g, color.b));
            float delta = max - min;
            float hue = 0f;
            if (delta > 0f)
            {
                if (max == color.r)
                {
                    hue = (color.g - color.b) / delta;
                }
                else if (max == color.g)
                {
                    hue = 2f + (color.b - color.r) / delta;
                }
                else
                {
                    hue = 4f + (color.r - color.g) / delta;
                }
                hue /= 6f;
                if (hue < 0f)
                {
                    hue += 1f;
                }
            }
            return new HSV(hue, max > 0f ? delta / max : 0f, max);
        }

        public Color ToColor(float alpha)
        {
            float hue = (h - (float)Math.Floor(h)) * 6f;
            int sector = (int)hue;
            float f = hue - sector;
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p, alpha);
                case 1: return new Color(q, v, p, alpha);
                case 2: return new Color(p, v, t, alpha);
                case 3: return new Color(p, q, v, alpha);
                case 4: return new Color(t, p, v, alpha);
                default: return new Color(v, p, q, alpha);
            }
        }
    }

    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color>
    {
    }

    public class ColorPicker : MonoBehaviour
    {
        public ColorChangedEvent OnChange = new ColorChangedEvent();

        private Color currentColor = Color.white;
        private HSV currentHsv = new HSV(0f, 0f, 1f);

        public Color color
        {
            get { return currentColor; }
            set
            {
                currentColor = value;
                currentHsv = HSV.FromColor(value);
                OnChange.Invoke(currentColor);
            }
        }

        public HSV hsv
        {
            get { return currentHsv; }
            set
            {
                currentHsv = value;
                currentColor = value.ToColor(currentColor.a);
                OnChange.Invoke(currentColor);
            }
        }

        /// <summary>
        /// Redraws the picker's wheel and sliders from the held colour; there is nothing drawn here.
        /// </summary>
        public void UpdateUI()
        {
        }
    }
}
