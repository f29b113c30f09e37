/*
 * An MVC resource filter for controllers or actions that removes the form-based value providers
 * before model binding, so binding takes no values from form fields or uploaded files in the
 * request body.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;

using System;


namespace TelnoVik.Talk.Common.Host.FormHandling
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DisableFormValueModelBindingAttribute : Attribute, IResourceFilter
    {
        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            var factories = context.ValueProviderFactories;
            factories.RemoveType<FormValueProviderFactory>();
            factories.RemoveType<FormFileValueProviderFactory>();
            factories.RemoveType<JQueryFormValueProviderFactory>();
        }

        /// <summary>
        /// Nothing needs undoing after the action runs.
        /// </summary>
        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }
    }
}
