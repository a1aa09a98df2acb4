/*
 * Stands in for SimpleBind's data binding (SimpleBind.DataBinding): the converter interfaces, the
 * binding endpoint, the binding and context components. There is no bound UI here: an endpoint
 * only holds its target object and the last value given to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleBind.DataBinding
{
    public interface IValueConverter
    {
        object ConvertToTarget(object value, Type targetType, object parameter);
        object ConvertToSource(object value, Type sourceType, object parameter);
    }

    public interface IMultiValueConverter
    {
        object ConvertToTarget(IEnumerable<object> value, Type targetType, object parameter);
        object ConvertToSource(IEnumerable<object> value, Type sourceType, object parameter);
    }

    [Serializable]
    public class BindingEndpoint : IDisposable
    {
        private object m_committedValue;

        public BindingEndpoint()
        {
            Object = new ObjectReference();
        }

        /// <summary>
        /// The object the endpoint is bound to.
        /// </summary>
        public ObjectReference Object { get; private set; }

        public object Value { get; private set; }

        /// <summary>
        /// True when the value has changed since the last Commit.
        /// </summary>
        public bool Refresh()
        {
            return !Equals(Value, m_committedValue);
        }

        public void Commit()
        {
            m_committedValue = Value;
        }

        public void Update(object value)
        {
            Value = value;
        }

        public void Dispose()
        {
            Object.Value = null;
        }

        [Serializable]
        public class ObjectReference
        {
            public GameObject Value { get; set; }
        }
    }

    /// <summary>
    /// Carries a source endpoint's value to a target endpoint.
    /// </summary>
    public class Binding
    {
        public Binding()
        {
            Source = new BindingEndpoint();
            Target = new BindingEndpoint();
        }

        public BindingEndpoint Source { get; private set; }

        public BindingEndpoint Target { get; private set; }

        /// <summary>
        /// Passes the source value on when it has changed, or always when forced.
        /// </summary>
        public void Update(bool force)
        {
            if (Source.Refresh() || force)
            {
                Source.Commit();
                Target.Update(Source.Value);
            }
        }
    }

    public class BindingBehaviour : MonoBehaviour
    {
        private readonly Binding m_binding = new Binding();

        public Binding Binding
        {
            get { return m_binding; }
        }
    }

    /// <summary>
    /// Holds the view model that the widgets below it bind to.
    /// </summary>
    public class BindingContext : MonoBehaviour
    {
        public object Value { get; set; }
    }
}
