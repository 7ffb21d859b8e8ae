namespace EnergyBarToolkit
{
    using UnityEngine;

    /// <summary>
    /// A bar whose fill is a value from 0 (empty) to 1 (full).
    /// </summary>
    public class EnergyBar : MonoBehaviour
    {
        private float currentBarValue = 1f;

        public float CurrentBarValue
        {
            get { return this.currentBarValue; }
            set { this.currentBarValue = Mathf.Clamp01(value); }
        }
    }
}
