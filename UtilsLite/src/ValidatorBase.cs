/*
 * Template for validators: Validate rejects a null input, creates a result and hands it to the
 * subclass's _DoValidate, which records errors through AddError. A result is valid exactly when no
 * error was added, and callers see only a read-only view of the error list.
 */
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    public abstract class ValidatorBase<TObj, TError> : IValidator<TObj, TError>
    {
        protected class ValidatorResult : IValidatorResult<TError>
        {
            public bool IsValid
            {
                get { return !Errors.Any(); }
            }

            public IEnumerable<TError> Errors
            {
                get { return m_errors.AsReadOnly(); }
            }

            public void AddError(TError error)
            {
                Check.That<PreCondition>().WithId("710102000205").IsNotNull(error);
                m_errors.Add(error);
            }

            private readonly List<TError> m_errors = new List<TError>();
        }

        public IValidatorResult<TError> Validate(TObj obj)
        {
            Check.That<PreCondition>().WithId("710102000206").IsNotNull(obj);

            // A fresh result per call keeps errors from one validation out of the next.
            var result = new ValidatorResult();
            _DoValidate(obj, result);

            return result;
        }

        protected abstract void _DoValidate(TObj obj, ValidatorResult result);
    }
}
