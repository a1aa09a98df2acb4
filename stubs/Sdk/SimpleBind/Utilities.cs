/*
 * Stands in for SimpleBind's utilities (SimpleBind.Utilities): a component that runs an action on
 * update, and width/height helpers for RectTransform. There is no layout here, so the sizes are
 * kept beside each RectTransform; an unset size is 0.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SimpleBind.Utilities
{
    public class SingleActionOnUpdate : MonoBehaviour
    {
        public Action OnUpdateAction;

        /// <summary>
        /// When set, the component removes itself after running the action once.
        /// </summary>
        public bool OnlyOnce;

        void Update()
        {
            if (OnUpdateAction != null)
            {
                OnUpdateAction();
            }

            if (OnlyOnce)
            {
                Destroy(this);
            }
        }
    }

    public static class RectTransformExtensions
    {
        private static readonly ConditionalWeakTable<RectTransform, float[]> s_sizes = new ConditionalWeakTable<RectTransform, float[]>();

        public static float GetWidth(this RectTransform rectTransform)
        {
            return Size(rectTransform)[0];
        }

        public static float GetHeight(this RectTransform rectTransform)
        {
            return Size(rectTransform)[1];
        }

        public static void SetWidth(this RectTransform rectTransform, float width)
        {
            Size(rectTransform)[0] = width;
        }

        public static void SetHeight(this RectTransform rectTransform, float height)
        {
            Size(rectTransform)[1] = height;
        }

        private static float[] Size(RectTransform rectTransform)
        {
            return s_sizes.GetValue(rectTransform, t => new float[2]);
        }
    }
}
