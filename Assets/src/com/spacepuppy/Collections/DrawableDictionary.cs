/*
 * Empty abstract base class that SerializableDictionaryBase derives from.
 */
using UnityEngine;

namespace com.spacepuppy.Collections
{
    public abstract class DrawableDictionary
    {

    }

}
