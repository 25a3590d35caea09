/*
 * Gives each derived type one lazily created instance, built on first Instance access through
 * Activator so non-public constructors work.
 */
using System;

namespace JallaNor.Modules
{
    public abstract class SingletonBase<T> where T : SingletonBase<T> 
    {
        private static readonly Lazy<T> Lazy = new Lazy<T>(CreateInstance);
        
        public static T Instance => Lazy.Value;

        private static T CreateInstance()
        {
            return (T) Activator.CreateInstance(typeof(T), nonPublic: true);
        }
    }
}
