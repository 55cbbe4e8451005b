/*
 * Marks a class, at most once and inherited by subclasses, with a template name and a Testable
 * flag. The attribute only holds these two values and has no behavior of its own.
 */
namespace Talrenia.EmailNote.Helpers
{
    [AttributeUsage(AttributeTargets.Class,
        Inherited = true, AllowMultiple = false)]
    public class EmailViewModelAttribute : Attribute
    {
        /// <summary>
        /// The name of the tempalte that controls the client dashboard, which HTML templates this object will see.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// If this template can be tested, required because some templates can not be tested for various reasons
        /// such as not enough script argumnets.
        /// </summary>
        public bool Testable { get; set; }
    }
}
