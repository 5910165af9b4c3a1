/*
 * Validates a model, returning success and reporting broken rules through an out list.
 */
using System.Collections.Generic;

namespace VALNEVIK.Common.Infrastructure
{
    public interface IValidator<TModel> where TModel : IValidatable
    {
        bool Validate(TModel model, out IList<string> brokenrules);
    }
}
