/*
 * Keeps one target in step with a named entry of a ResourceDictionary. Each frame it pushes the
 * value again when the endpoint's Refresh returns true, or when the dictionary's TimeStamp is
 * newer than the stamp stored here at the last push. UpdateTarget finds a dictionary in the scene
 * if none is assigned. Resources that implement IApplyResource write themselves onto the target
 * GameObject, and any other value goes to the endpoint.
 */
using System;
using UnityEngine;
using SimpleBind.DataBinding;

public class ResourceBinding : MonoBehaviour
{
    [SerializeField] private ResourceDictionary _resourceDictionary;
    [SerializeField] private ResourceDictionaryType _resourceType;
    [SerializeField] private string _resourceName;
    [SerializeField] private BindingEndpoint _target = new BindingEndpoint();

    /// <summary>
    /// Holds the dictionary's TimeStamp from the last push. For example, if the dictionary reads
    /// 500 and this reads 400, Update pushes again and stores 500.
    /// </summary>
    public int TimeStamp
    {
        get;
        set;
    }

    private void Update()
    {
        if (_target.Refresh())
        {
            _target.Commit();
            UpdateTarget();
        }

        else if (_resourceDictionary != null && _resourceDictionary.TimeStamp > TimeStamp)
        {
            UpdateTarget();
        }
    }

    private void OnValidate()
    {
        UpdateTarget();
    }

    private void Reset()
    {
        this._target = new BindingEndpoint()
        {
            Object = { Value = this.gameObject }
        };
    }

    public void UpdateTarget()
    {
        if (_resourceDictionary == null)
        {
            _resourceDictionary = FindObjectOfType<ResourceDictionary>();
        }

        if (_resourceDictionary != null)
        {
            object resource = _resourceDictionary.GetOrDefault(_resourceType, _resourceName);
            var applyResource = resource as IApplyResource;
            if (applyResource != null)
            {
                applyResource.Apply(this._target.Object.Value);
            }
            else
            {
                this._target.Update(_resourceDictionary.GetOrDefault(_resourceType, _resourceName));
            }

            this.TimeStamp = _resourceDictionary.TimeStamp;
        }
    }

    /// <summary>
    /// Unknown names are ignored, and so is any call made before a dictionary is assigned, because
    /// this method does not search the scene for one.
    /// </summary>
    public void ChangeResourceName(string newResourceName)
    {
        if (_resourceDictionary != null && _resourceDictionary.GetKeys(_resourceType).Contains(newResourceName))
        {
            _resourceName = newResourceName;
            UpdateTarget();
        }
    }
}
