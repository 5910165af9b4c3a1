/*
 * FluentValidation factory that resolves validators from a StructureMap container; a resolved
 * object that is not an IValidator comes back as null.
 */
using System;
using FluentValidation;
using StructureMap;

namespace VALNEVIK.Common.Validation
{
    public class ValidatorFactory : ValidatorFactoryBase
    {
        private readonly IContainer _container;

        public ValidatorFactory(IContainer container)
        {
            _container = container;
        }

        public override IValidator CreateInstance(Type validatorType)
        {
            return _container.GetInstance(validatorType) as IValidator;
        }
    }
}
