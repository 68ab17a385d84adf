/*
 * Holds fixed text for unexpected-error messages and a contact line as compile-time constants.
 */
namespace UserInterface
{
   public static class StringConstant
    {
        /// <summary>
        /// Const values are copied into calling assemblies at compile time, so those must be
        /// rebuilt after edits.
        /// </summary>
        public const string SIMPLE_EXCEPTION_MESSAGE = "Unexpected Error:";
        public const string SIMPLE_EXCEPTION_TITLE = "Unexpected Error";
        public const string CONTACT_MESSAGE = "Please write to contact@company.example";
       
    }
}
