/*
 * Declares an internal subclass of Tools whose only member is an empty constructor.
 */
namespace WorkSystem
{
    using CommonLib;
    using WorkSystem.Properties;

    internal class toolStitch : Tools
    {
        /// <summary>
        /// Implicitly calls the parameterless Tools constructor and adds no setup of its own.
        /// </summary>
        public toolStitch()
        {
        }
    }
}
