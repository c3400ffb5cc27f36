/*
 * Declares a sealed ControlException subclass whose constructor forwards an integer code and a
 * message unchanged to the base constructor.
 */
namespace App.Tagging
{
    sealed class TaggedItem : ControlException
    {
        public TaggedItem(int code, string message) : base(code, message)
        { }
    }
}
