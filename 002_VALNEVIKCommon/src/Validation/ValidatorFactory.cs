using System;
using FluentValidation;
using StructureMap;

namespace VALNEVIK.Common.Validation
{
    public class ValidatorFactory : ValidatorFactoryBase
    {
        public override IValidator CreateInstance(Type validatorType)
        {
            // Because of the "as" cast, a resolved type that is not an IValidator gives null
            // instead of an exception.
            return ObjectFactory.GetInstance(validatorType) as IValidator;
        }
    }
}
