using UtilsLite.Patterns.Mvvm;

namespace UtilsLite.Wizards
{
    /// <summary>
    /// Model of a wizard step: the Next command every step may bind, and the message shown to the
    /// user (UserMessage, from VwModelWithMessage).
    /// </summary>
    public class WizStepModel : VwModelWithMessage
    {
        public IMvvmCommand Next { get; protected set; }
    }
}
