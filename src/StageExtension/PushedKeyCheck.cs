using System.Collections.Generic;

namespace StageExtension
{
    /// <summary>
    /// A lock reports its whole key list after each input, for the stage to check.
    /// </summary>
    public delegate void PushedKeyCheck(List<int> pushedkeys);
}
