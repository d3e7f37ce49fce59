/*
 * Provides unsaved-change checks and reverts for tabular objects by routing to NetChangeRevert.
 * Databases go to its database-level routines and other objects to its object-level ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper.Undo;

namespace WelriTia.TOMWrapper
{
    public static class RevertExtensions
    {
        extension(ITabularObject obj)
        {
            // Objects that are neither a Database nor a TabularObject always report no unsaved
            // changes.
            public bool HasUnsavedChanges
                => obj is Database db ? NetChangeRevert.CanRevertDatabase(db)
                 : obj is TabularObject to ? NetChangeRevert.CanRevertObject(to)
                 : false;
        }

        public static void Revert(this ITabularObject obj)
        {
            if (obj is Database dbObj)
            {
                NetChangeRevert.RevertDatabase(dbObj);
                return;
            }
            Revert(new[] { obj });
        }

        public static void Revert(this ITabularObject obj, string propertyName)
            => NetChangeRevert.RevertProperty(obj, propertyName);

        public static void Revert(this IEnumerable<ITabularObject> objects)
        {
            var failures = NetChangeRevert.RevertObjects(objects);
            // All failures are collected first, then reported together as one exception whose
            // message puts each failure message on its own line.
            if (failures.Count > 0)
                throw new InvalidOperationException(string.Join(Environment.NewLine, failures.Select(f => f.Message)));
        }

        public static void Revert(this IEnumerable<ITabularObject> objects, string propertyName)
            => NetChangeRevert.RevertProperties(objects, propertyName);
    }
}
