/*
 * Registers consumers with MassTransit through IServiceCollection extension methods that pick a
 * consumer definition by purpose (plain, single-active, frequent, regular or rare broadcasting).
 * Each path checks the consumer type for TalkConsumerSettingsAttribute, which wraps the chosen
 * definition in SettingsConsumerDefinition, and broadcasting paths also check
 * TalkConsumerVersionAttribute, which can register separate old- and new-version endpoints through
 * wrapper consumer types. Definition types are often built at runtime, so registration and the
 * per-consumer configure action go through reflection. A caller-supplied settings callback runs
 * once at registration, and its captured values are applied when the endpoint is configured.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using MassTransit;
using MassTransit.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using TelnoVik.Talk.Messaging.Extensions.Attribute;
using TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;
using TelnoVik.Talk.Messaging.Extensions.Endpoints.Settings;
using TelnoVik.Talk.Messaging.Extensions.Extensions;
using TelnoVik.Talk.Messaging.Extensions.Services;

#nullable enable
namespace TelnoVik.Talk.Messaging.Extensions.Endpoints
{
    public static class EndpointsExtension
    {
        /// <summary>
        /// Chooses between the generic and reflection-based registration: with the settings
        /// attribute, TConsumerDefinition becomes the inner definition of a
        /// SettingsConsumerDefinition&lt;TConsumerDefinition, T&gt; built at runtime, so it cannot
        /// be a compile-time type argument.
        /// </summary>
        public static IServiceCollection AddConsumer<T, TConsumerDefinition>(this IServiceCollection collection, Action<ConsumerSettings>? settings = null)
            where T : class, IConsumer
            where TConsumerDefinition : TalkConsumerDefinition<T>
        {
            #region Регистрация SettingsConsumerDefinition для версий

            var attribute = typeof(T).GetCustomAttributes(typeof(TalkConsumerSettingsAttribute), false).FirstOrDefault() as TalkConsumerSettingsAttribute;
            Type? definition = null;
            if (attribute != null)
            {
                definition = typeof(SettingsConsumerDefinition<,>);
            }

            #endregion

            if (definition == null)
            {
                RegisterConsumer<T, TConsumerDefinition>(collection, settings);
            }
            else
            {
                var consumerDefinition = definition.MakeGenericType(typeof(TConsumerDefinition), typeof(T));
                // Registers the inner definition as a singleton alongside the wrapper; TryAdd
                // keeps an existing registration rather than adding a duplicate.
                collection.TryAddSingleton<TConsumerDefinition>();
                RegisterConsumer(collection, typeof(T), consumerDefinition, settings);
            }

            return collection;
        }

        public static IServiceCollection AddConsumer<T>(this IServiceCollection collection, Action<ConsumerSettings>? settings = null)
            where T : class, IConsumer
        {
            // Default definition for ordinary consumers; AddSingleActiveConsumer differs only in
            // the definition type.
            return AddConsumer<T, TalkConsumerDefinition<T>>(collection, settings);
        }

        public static IServiceCollection AddSingleActiveConsumer<T>(this IServiceCollection collection, Action<ConsumerSettings>? settings = null)
            where T : class, IConsumer
        {
            return AddConsumer<T, TalkSingleActiveConsumerDefinition<T>>(collection, settings);
        }

        /// <summary>
        /// The three broadcasting entry points differ only in the definition type passed on.
        /// </summary>
        public static IServiceCollection AddFrequencyBroadcastingConsumer<T>(this IServiceCollection collection, Action<BroadcastingConsumerSettings>? settings = null)
            where T : class, IConsumer
        {
            return AddBroadcastingConsumer<T, FrequentBroadcastingConsumerDefinition<T>>(collection, settings);
        }

        public static IServiceCollection AddRegularBroadcastingConsumer<T>(this IServiceCollection collection, Action<BroadcastingConsumerSettings>? settings = null)
            where T : class, IConsumer
        {
            return AddBroadcastingConsumer<T, RegularBroadcastingConsumerDefinition<T>>(collection, settings);
        }

        public static IServiceCollection AddRareBroadcastingConsumer<T>(this IServiceCollection collection, Action<BroadcastingConsumerSettings>? settings = null)
            where T : class, IConsumer
        {
            return AddBroadcastingConsumer<T, RareBroadcastingConsumerDefinition<T>>(collection, settings);
        }

        /// <summary>
        /// Same settings-attribute check as AddConsumer, but a version attribute takes priority and
        /// hands both the chosen definition and the optional decorator type to
        /// RegisterVersionConsumers; without it the consumer is registered once, directly or
        /// through the decorator.
        /// </summary>
        private static IServiceCollection AddBroadcastingConsumer<T, TConsumerDefinition>(this IServiceCollection collection, Action<BroadcastingConsumerSettings>? settings = null)
            where T : class, IConsumer
            where TConsumerDefinition : BroadcastingConsumerDefinition<T>
        {
            #region Регистрация SettingsConsumerDefinition для версий

            var attribute = typeof(T).GetCustomAttributes(typeof(TalkConsumerSettingsAttribute), false).FirstOrDefault() as TalkConsumerSettingsAttribute;
            Type? baseDefinition = null;
            if (attribute != null)
            {
                baseDefinition = typeof(SettingsConsumerDefinition<,>);
            }

            #endregion

            var versionAttribute = typeof(T).GetCustomAttributes(typeof(TalkConsumerVersionAttribute), false).FirstOrDefault() as TalkConsumerVersionAttribute;

            if (versionAttribute != null)
            {
                RegisterVersionConsumers<TConsumerDefinition, T>(collection, baseDefinition, settings, versionAttribute);
            }
            else
            {
                if (baseDefinition == null)
                {
                    RegisterBroadcastingConsumer<T, TConsumerDefinition>(collection, settings);
                }
                else
                {
                    var consumerDefinition = baseDefinition.MakeGenericType(typeof(TConsumerDefinition), typeof(T));
                    collection.TryAddSingleton<TConsumerDefinition>();
                    RegisterBroadcastingConsumer(collection, typeof(T), consumerDefinition, settings);
                }
            }

            return collection;
        }

        /// <summary>
        /// Registers up to two endpoints for one versioned consumer. The message type is the
        /// generic argument of an IConsumer&lt;&gt; interface of T, and only one such interface is
        /// used. The old endpoint uses the definition named by OldConsumerDefinitionType, the new
        /// one TConsumerDefinition. With a version string set, a version wrapper type with its own
        /// endpoint name is registered; with it null, T itself is registered as for an unversioned
        /// consumer.
        /// </summary>
        private static void RegisterVersionConsumers<TConsumerDefinition, T>(
            IServiceCollection collection,
            Type? decoratorConsumerDefinitionType,
            Action<BroadcastingConsumerSettings>? settings,
            TalkConsumerVersionAttribute attribute)
            where TConsumerDefinition : BroadcastingConsumerDefinition<T>
            where T : class, IConsumer
        {
            var type = typeof(T)
                       .GetInterfaces()
                       .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>))
                       .Select(i => i.GetGenericArguments()[0])
                       .FirstOrDefault();

            if (type != null)
            {
                if (attribute.PublishOldVersion)
                {
                    var oldVersionTalkConsumerDefinition = attribute.OldVersion;

                    // OldConsumerDefinitionType must be an open generic with one type parameter;
                    // it is closed over T here, e.g. FrequentBroadcastingConsumerDefinition<>
                    // becomes FrequentBroadcastingConsumerDefinition<T>.
                    var consumer = attribute.OldConsumerDefinitionType.MakeGenericType(typeof(T));

                    if (oldVersionTalkConsumerDefinition != null)
                    {
                        RegisterVersionConsumer<T>(collection, settings, type, consumer, decoratorConsumerDefinitionType, true);
                    }
                    else
                    {
                        if (decoratorConsumerDefinitionType == null)
                        {
                            RegisterBroadcastingConsumer(collection, typeof(T), consumer, settings);
                        }
                        else
                        {
                            // With the settings attribute, the closed old definition is wrapped in
                            // the decorator and also registered as a singleton, mirroring
                            // AddConsumer.
                            var anotherType = decoratorConsumerDefinitionType.MakeGenericType(consumer, typeof(T));
                            collection.TryAddSingleton(consumer);
                            RegisterBroadcastingConsumer(collection, typeof(T), anotherType, settings);
                        }
                    }
                }

                if (attribute.PublishNewVersion)
                {
                    if (attribute.NewVersion != null)
                    {
                        RegisterVersionConsumer<T>(collection, settings, type, typeof(TConsumerDefinition), decoratorConsumerDefinitionType, false);
                    }
                    else
                    {
                        if (decoratorConsumerDefinitionType == null)
                        {
                            RegisterBroadcastingConsumer<T, TConsumerDefinition>(collection, settings);
                        }
                        else
                        {
                            var consumerDefinition = decoratorConsumerDefinitionType.MakeGenericType(typeof(TConsumerDefinition), typeof(T));
                            collection.TryAddSingleton<TConsumerDefinition>();
                            RegisterBroadcastingConsumer(collection, typeof(T), consumerDefinition, settings);
                        }
                    }
                }

                // Runs only when both endpoints were registered; the guard is given the consumer
                // type and its message type.
                if (attribute is { PublishOldVersion: true, PublishNewVersion: true })
                {
                    MessageIdempotencyGuard.Instance.EnableIdempotencyForMessageType(typeof(T), type);
                }
            }
            else
            {
                // Reached when T implements no closed IConsumer<> interface, so no message type
                // can be derived.
                throw new Exception("Не удалось определить тип сообщения");
            }
        }

        /// <summary>
        /// Builds the type chain for one versioned endpoint. With T = C, message M, new version and
        /// a frequent definition: the wrapper is NewVersionConsumer&lt;C, M&gt;, the base
        /// definition FrequentBroadcastingConsumerDefinition&lt;NewVersionConsumer&lt;C, M&gt;&gt;,
        /// optionally wrapped as SettingsConsumerDefinition&lt;that, NewVersionConsumer&lt;C,
        /// M&gt;&gt;, and the outer definition NewVersionBroadcastingConsumerDefinition&lt;inner,
        /// NewVersionConsumer&lt;C, M&gt;&gt;.
        /// </summary>
        private static void RegisterVersionConsumer<T>(
            IServiceCollection collection,
            Action<BroadcastingConsumerSettings>? settings,
            Type messageType,
            Type baseConsumerDefinitionType,
            Type? baseConsumerDefinitionDecoratorType,
            bool isOldVersion)
            where T : class, IConsumer
        {
            var versionConsumerType = isOldVersion ? typeof(OldVersionConsumer<,>).MakeGenericType(typeof(T), messageType) : typeof(NewVersionConsumer<,>).MakeGenericType(typeof(T), messageType);

            // Reopens the definition and closes it over the wrapper, so baseConsumerDefinitionType
            // may arrive already closed over T; it must be generic with one type parameter.
            var baseDefinitionType = baseConsumerDefinitionType.GetGenericTypeDefinition().MakeGenericType(versionConsumerType);
            if (baseConsumerDefinitionDecoratorType != null)
            {
                // When decorated, the undecorated definition is registered here, and the decorated
                // type replaces it in baseDefinitionType.
                collection.TryAddSingleton(baseDefinitionType);

                baseDefinitionType = baseConsumerDefinitionDecoratorType.GetGenericTypeDefinition().MakeGenericType(baseDefinitionType, versionConsumerType);
            }

            // Old wrappers go through OldVersionBroadcastingConsumerDefinition, which names the
            // endpoint with OldVersion (or OldEndpointName); new ones are named with NewVersion.
            var consumerDefinitionType = (isOldVersion ? typeof(OldVersionBroadcastingConsumerDefinition<,>) : typeof(NewVersionBroadcastingConsumerDefinition<,>)).MakeGenericType(baseDefinitionType, versionConsumerType);

            // The wrapper type, not T, is what MassTransit registers as the consumer, and its
            // endpoint name comes from the outer definition.
            RegisterBroadcastingConsumer(collection, versionConsumerType, consumerDefinitionType, settings);
            // TryAdd makes this a no-op when both old and new wrappers are registered for the same
            // T.
            collection.TryAddScoped<T>();
            collection.TryAddSingleton(consumerDefinitionType);
            // The outer version definitions take the inner definition as a constructor argument,
            // so it is registered too.
            collection.TryAddSingleton(baseDefinitionType);
        }

        /// <summary>
        /// The settings callback runs now, once; the configure action captures the resulting object
        /// and applies it when MassTransit configures the consumer.
        /// </summary>
        private static void RegisterConsumer<T, TConsumerDefinition>(IServiceCollection collection, Action<ConsumerSettings>? settings = null)
            where T : class, IConsumer
            where TConsumerDefinition : TalkConsumerDefinition<T>
        {
            var config = new ConsumerSettings();
            settings?.Invoke(config);

            collection.RegisterConsumer<T, TConsumerDefinition>().AddConfigureAction<T>((_, cfg) =>
            {
                cfg.ConcurrentMessageLimit = config.ConcurrentMessageLimit;
                // Batch options are set only when BatchSettings is non-null, using its defaults of
                // one second and ten messages unless the callback changed them.
                if (config.BatchSettings != null)
                {
                    cfg.Options<BatchOptions>(opt =>
                                                  opt.SetTimeLimit(config.BatchSettings.TimeLimit)
                                                     .SetMessageLimit(config.BatchSettings.MessageLimit));
                }
            });
        }

        /// <summary>
        /// Reflection counterpart of the generic overload for a consumer definition type built at
        /// runtime. AddConfigureAction is generic over the consumer type, so it is looked up on the
        /// registration's interfaces by name, closed over consumerType and invoked.
        /// </summary>
        private static void RegisterConsumer(IServiceCollection collection, Type consumerType, Type consumerDefinitionType, Action<ConsumerSettings>? settings = null)
        {
            var config = new ConsumerSettings();
            settings?.Invoke(config);

            var registration = collection.RegisterConsumer(new DependencyInjectionContainerRegistrar(collection), consumerType, consumerDefinitionType);

            var addConfigureActionMethod =
                registration.GetType()
                            .GetInterfaces()
                            .SelectMany(i => i.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                            .FirstOrDefault(m => m.Name == "AddConfigureAction");

            if (addConfigureActionMethod != null)
            {
                // Takes the configurator as object; Action is contravariant in its parameters, so
                // this delegate can be passed where the closed method expects a more specific
                // configurator type, and the type tests below recover the needed interfaces.
                Action<IRegistrationContext, object> containerFactory = (_, cfg) =>
                {
                    if (cfg is IConsumerConfigurator consumerConfigurator)
                        consumerConfigurator.ConcurrentMessageLimit = config.ConcurrentMessageLimit;

                    // Same batch rule as the generic overload: applied only when BatchSettings is
                    // set and the configurator exposes options.
                    if (config.BatchSettings != null)
                        if (cfg is IOptionsSet optionsSet)
                            optionsSet.Options<BatchOptions>(opt =>
                                                                 opt.SetTimeLimit(config.BatchSettings.TimeLimit)
                                                                    .SetMessageLimit(config.BatchSettings.MessageLimit));
                };

                // Вызываем метод с соответствующим типом
                addConfigureActionMethod.MakeGenericMethod(consumerType).Invoke(registration, [containerFactory]);
            }
            else
            {
                throw new Exception("Не удалось найти метод AddConfigureAction");
            }
        }

        /// <summary>
        /// Broadcasting registration applies only ConcurrentMessageLimit from the settings.
        /// </summary>
        private static void RegisterBroadcastingConsumer<T, TConsumerDefinition>(IServiceCollection collection, Action<BroadcastingConsumerSettings>? settings = null)
            where T : class, IConsumer
            where TConsumerDefinition : BroadcastingConsumerDefinition<T>
        {
            var config = new BroadcastingConsumerSettings();
            settings?.Invoke(config);

            collection.RegisterConsumer<T, TConsumerDefinition>()
                      .AddConfigureAction<T>((_, cfg) => cfg.ConcurrentMessageLimit = config.ConcurrentMessageLimit);
        }

        /// <summary>
        /// Reflection-based broadcasting registration, used when the definition or consumer type is
        /// built at runtime, such as version wrappers and settings decorators; like the generic
        /// overload, it sets only the concurrency limit.
        /// </summary>
        private static void RegisterBroadcastingConsumer(IServiceCollection collection, Type consumerType, Type consumerDefinitionType, Action<BroadcastingConsumerSettings>? settings = null)
        {
            var config = new BroadcastingConsumerSettings();
            settings?.Invoke(config);

            var registration = collection.RegisterConsumer(new DependencyInjectionContainerRegistrar(collection), consumerType, consumerDefinitionType);

            var addConfigureActionMethod =
                registration.GetType()
                            .GetInterfaces()
                            .SelectMany(i => i.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                            .FirstOrDefault(m => m.Name == "AddConfigureAction");

            if (addConfigureActionMethod != null)
            {
                Action<IRegistrationContext, object> containerFactory = (_, cfg) =>
                {
                    // A configurator not implementing IConsumerConfigurator is left unchanged.
                    if (cfg is IConsumerConfigurator consumerConfigurator)
                        consumerConfigurator.ConcurrentMessageLimit = config.ConcurrentMessageLimit;
                };

                // Вызываем метод с соответствующим типом
                addConfigureActionMethod.MakeGenericMethod(consumerType).Invoke(registration, [containerFactory]);
            }
            else
            {
                throw new Exception("Не удалось найти метод AddConfigureAction");
            }
        }
    }
}
