// Stand-in for Unity's TrackBindingTypeAttribute (UnityEngine.Timeline): the type of object a track binds to.
using System;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type)
        {
        }
    }
}
