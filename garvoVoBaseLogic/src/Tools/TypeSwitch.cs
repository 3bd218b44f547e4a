using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.Tools
{
    /// <summary>
    /// Runs the action registered for an object's runtime type.
    /// </summary>
    public class TypeSwitch
    {
        private readonly Dictionary<Type, Action<object>> cases = new Dictionary<Type, Action<object>>();

        public TypeSwitch Case<T>(Action<T> action)
        {
            cases[typeof(T)] = x => action((T)x);
            return this;
        }

        /// <summary>
        /// Uses the case of x's own type, else that of its nearest base class with a case; an
        /// object of a type without any case is ignored.
        /// </summary>
        public void Switch(object x)
        {
            for (Type type = x.GetType(); type != null; type = type.BaseType)
            {
                Action<object> action;
                if (cases.TryGetValue(type, out action))
                {
                    action(x);
                    return;
                }
            }
        }
    }
}
