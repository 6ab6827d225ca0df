/*
 * Holds a replaceable Strategy and forwards Init and Exec to it; Strategy must be set before Init,
 * Exec or StrategyType are called.
 */
using System;

namespace SELLEVIK.Chopin
{
    public class Context
    {
        public Strategy Strategy { get; set; }

        public bool isStrategy()
        {
            return Strategy != null;
        }

        public Type StrategyType()
        {
            return Strategy.GetType();
        }

        public void Init(object[] data)
        {
            Strategy.Init(data);
        }

        public bool Exec()
        {
            return Strategy.Exec();
        }
    }
}
