/*
 * Supplies one argument for an event callback, either a fixed serialized string or a value read
 * from a binding endpoint, chosen by a serialized flag.
 */
using System;
using UnityEngine;
using SimpleBind.DataBinding;

namespace SimpleBind.EventBinding
{
    [Serializable]
    public class CallbackParameter : IDisposable
    {
        /// <summary>
        /// Is this parameter a static value, or does it use the binding system.
        /// </summary>
        [SerializeField]
        private bool _isStatic;

        /// <summary>
        /// The static value of this parameter.
        /// </summary>
        [SerializeField]
        private string _staticValue;

        /// <summary>
        /// The binding endpoint this parameter uses for determining its value.
        /// </summary>
        [SerializeField]
        private BindingEndpoint _binding;

        /// <summary>
        /// Defaults are a non-static parameter with a null string and a null binding, so GetValue
        /// returns null until one is set.
        /// </summary>
        public CallbackParameter()
        {
        }

        /// <summary>
        /// Gets or sets the property indicating if should this parameter is a static value,
        /// or does it use the binding system.
        /// </summary>
        public bool IsStatic
        {
            get { return _isStatic; }
            set { _isStatic = value; }
        }

        /// <summary>
        /// Gets or sets the static value of this parameter.
        /// </summary>
        public string StaticValue
        {
            get { return _staticValue; }
            set { _staticValue = value; }
        }

        /// <summary>
        /// Gets or sets the binding endpoint this parameter uses for determining its value.
        /// </summary>
        public BindingEndpoint Binding
        {
            get { return _binding; }
            set { _binding = value; }
        }

        /// <summary>
        /// The binding is disposed even when IsStatic is true, because a binding may still be
        /// assigned.
        /// </summary>
        public void Dispose()
        {
            if (Binding != null)
            {
                Binding.Dispose();
            }
        }

        public object GetValue()
        {
            // When static, the stored string is returned as is, even if null, and the binding is
            // never touched; the caller receives a string, not a converted type.
            if (IsStatic == true)
            {
                return StaticValue;
            }

            // The binding is refreshed on every call before Value is read; a non-static parameter
            // with no binding yields null.
            if (Binding != null)
            {
                Binding.Refresh();
                return Binding.Value;
            }

            return null;
        }
    }
}
