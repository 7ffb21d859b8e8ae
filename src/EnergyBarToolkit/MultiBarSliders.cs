/*
 * Draws a panel of labeled sliders, one per configured bar, inside a fixed screen rectangle; each
 * GUI pass reads each bar's current value into its slider and, only while the game is playing,
 * writes the slider's value back.
 */
namespace EnergyBarToolkit
{
    using System;
    using UnityEngine;

    public class MultiBarSliders : MonoBehaviour
    {
        public Rect area = new Rect(10f, 10f, 140f, 400f);
        public Bar[] bars;

        private void OnGUI()
        {
            if (this.bars != null)
            {
                GUILayout.BeginArea(this.area);
                foreach (Bar bar in this.bars)
                {
                    GUILayout.Label(bar.label, new GUILayoutOption[0]);
                    // An entry with no bar assigned shows its slider at zero.
                    float value = 0f;
                    if (bar.bar != null)
                    {
                        value = bar.bar.CurrentBarValue;
                    }
                    value = GUILayout.HorizontalSlider(value, 0f, 1f, new GUILayoutOption[0]);
                    // Outside play mode the dragged value is dropped, so the bar itself stays
                    // unchanged.
                    if (Application.isPlaying && bar.bar != null)
                    {
                        bar.bar.CurrentBarValue = value;
                    }
                }
                GUILayout.EndArea();
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        [Serializable]
        public class Bar
        {
            public EnergyBar bar;
            public string label = "Edit Me!";
        }
    }
}
