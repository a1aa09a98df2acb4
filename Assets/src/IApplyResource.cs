/*
 * Contract for resources that copy themselves onto a target GameObject.
 */
using UnityEngine;

public interface IApplyResource
{
    void Apply(GameObject target);
}
