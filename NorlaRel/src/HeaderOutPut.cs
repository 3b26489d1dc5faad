/*
 * Four values numbered 0 to 3; None comes first and so is the default.
 */
using System;

namespace NorlaRel
{
   public enum HeaderOutPut
    {
       None,
       DateTime,
       Time,
       Date

    }
}
