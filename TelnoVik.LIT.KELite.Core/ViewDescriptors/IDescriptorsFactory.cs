// TelnoVik.LIT.KELite.Core.ViewDescriptors: making the descriptors of the docflows of a kind, and of any docflow.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors
{
    /// <summary>Makes the descriptors of one kind of docflow.</summary>
    public interface IDescriptorsFactory
    {
        DCType DCType { get; }

        /// <summary>The descriptor of a docflow of the kind; throws for a docflow the factory does not describe.</summary>
        IDCViewDescriptor Create(IDC dc);

        /// <summary>
        /// The descriptors of the docflows of the kind, read in the service's session, the latest created first: those
        /// with the ids (all, when dcIds is null) that meet the condition (any, when it is null).
        /// </summary>
        IList<IDCViewDescriptor> SelectAll(INHibernateService nHibernateService, IList<Guid> dcIds, DbExpression condition);
    }

    /// <summary>The factory of a kind whose docflows are of the class (or interface) TDC.</summary>
    public abstract class DescriptorsFactory<TDC> : IDescriptorsFactory where TDC : class, IDC
    {
        public abstract DCType DCType { get; }

        public IDCViewDescriptor Create(IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            var ofKind = dc as TDC ?? throw new ArgumentException($"{GetType().Name} не описывает документооборот {dc}", nameof(dc));
            return CreateDescriptor(ofKind);
        }

        public IList<IDCViewDescriptor> SelectAll(INHibernateService nHibernateService, IList<Guid> dcIds, DbExpression condition)
        {
            if (nHibernateService == null) throw new ArgumentNullException(nameof(nHibernateService));
            if (dcIds != null && dcIds.Count == 0)
                return new List<IDCViewDescriptor>();
            var expression = condition ?? DbExpression.True;
            if (dcIds != null)
                expression = DbExpression.LogicExpression(LogicOperator.And, DbExpression.InExpression(DC.IdField, dcIds), expression);
            return nHibernateService.Find(DCType, 0, expression)
                                    .Select(id => nHibernateService.Get<DC>(id))
                                    .OfType<TDC>()
                                    .Select(CreateDescriptor)
                                    .ToList();
        }

        protected abstract IDCViewDescriptor CreateDescriptor(TDC dc);
    }

    /// <summary>
    /// The descriptor of any docflow, made by the factory of its kind: the core's classes that implement
    /// <see cref="IDescriptorsFactory"/> (one a kind, with a constructor without parameters).
    /// </summary>
    public static class DCViewDescriptorFactory
    {
        private static readonly Lazy<Dictionary<DCType, IDescriptorsFactory>> factories =
            new Lazy<Dictionary<DCType, IDescriptorsFactory>>(FindFactories);

        public static IDCViewDescriptor Create(IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            return GetFactory(dc.DCType).Create(dc);
        }

        public static IList<IDCViewDescriptor> CreateList(IEnumerable<IDC> dcs) => dcs.Select(Create).ToList();

        public static IDescriptorsFactory GetFactory(DCType dcType) =>
            factories.Value.TryGetValue(dcType, out var factory)
                ? factory
                : throw new NotSupportedException($"Нет описания документооборотов вида {dcType}");

        private static Dictionary<DCType, IDescriptorsFactory> FindFactories() =>
            typeof(IDescriptorsFactory).Assembly.GetTypes()
                                       .Where(type => typeof(IDescriptorsFactory).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface &&
                                                      type.GetConstructor(Type.EmptyTypes) != null)
                                       .Select(type => (IDescriptorsFactory)Activator.CreateInstance(type))
                                       .ToDictionary(factory => factory.DCType);
    }

    public static class DCViewDescriptorExtensions
    {
        /// <summary>The ids of the docflows the descriptors describe, in their order.</summary>
        public static IList<Guid> ToIds(this IEnumerable<IDCViewDescriptor> descriptors) =>
            (descriptors ?? throw new ArgumentNullException(nameof(descriptors))).Select(descriptor => descriptor.Id).ToList();
    }
}
