/*
 * Builds an instance of a type by reflection over its public constructors. A parameterless
 * constructor is used at once if it is met during the scan. Otherwise the constructor with the
 * fewest parameters is invoked, with default values for value-type parameters and null for
 * reference-type ones.
 */
using System;
using System.Linq;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public static class Creator
{
    public static object Create(Type type)
    {
        var constructors = type.GetConstructors();

        var constructorInfo = default(System.Reflection.ConstructorInfo);
        var parameterNumber = int.MaxValue;
        foreach (var parameterConstructor in constructors)
        {
            var count = parameterConstructor.GetParameters().Length;
            if (count == 0)
                return Activator.CreateInstance(type);

            // The strict comparison keeps the first constructor seen among ties; e.g. parameter
            // counts 3, 2, 2 pick the first two-parameter constructor.
            if (count >= parameterNumber)
                continue;

            constructorInfo = parameterConstructor;
            parameterNumber = count;
        }

        if (constructorInfo is null)
            throw new ApplicationException("No public constructors found.");

        var constructorParameters = constructorInfo.GetParameters();

        var parameters = new object[constructorParameters.Length];
        for (var i = 0; i < constructorParameters.Length; i++)
        {
            var parameterType = constructorParameters[i].ParameterType;
            parameters[i] = parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
        }

        return Activator.CreateInstance(type, parameters.ToArray());
    }
}
