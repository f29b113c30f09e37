/*
 * Loads schema factories from assemblies and picks one for a token list. Three constructors fill a
 * dictionary keyed by factory Name: every DLL in a directory, a list of AssemblyName values, or
 * one given assembly. In each assembly the factory is the first type named SchemaFactory.
 * GetSchemaFactory adds tokens one at a time and returns the first factory that accepts the list.
 * It locks the store because CanResolve writes the token list and settings into the factory's
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
    public class SchemaStore
    {
        readonly Dictionary<string, SchemaFactory> schemaFactories = new Dictionary<string, SchemaFactory>();

        public SchemaStore(string directoryPath, bool isServer)
        {
            // The store's own assembly file is excluded, comparing names in lower case.
            var domAssemblyName = GetType().Assembly.GetName().Name.ToLower() + ".dll";

            var directory = new DirectoryInfo(directoryPath);
            var assemblies = directory.GetFiles("*.dll").Where(fi => fi.Name.ToLower() != domAssemblyName);
            foreach (var fileInfo in assemblies)
            {
                // DLLs that are not loadable assemblies raise BadImageFormatException and are
                // skipped; any other failure aborts construction with the file path in the
                // message.
                try
                {
                    // Server mode reads the file into memory, loads it from bytes and builds each
                    // schema tree now; client mode loads from the path and builds schemas on first
                    // use.
                    var assembly = isServer ? ServerLoadAssembly(fileInfo) : ClientLoadAssembly(fileInfo);
                    var schemaFactory = FindSchemaFactory(assembly);
                    if (schemaFactory != null)
                    {
                        if (isServer)
                            schemaFactory.CreateSchemaTree();
                        // A factory whose Name is already present makes Add throw, and that is
                        // wrapped below with the file path.
                        schemaFactories.Add(schemaFactory.Name, schemaFactory);
                    }
                }
                catch (BadImageFormatException)
                {
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка во время создания SchemaFactory из сборки '" + fileInfo.FullName + "'", ex);
                }
            }
        }

        public SchemaStore(IList assemblyNames)
        {
            foreach (AssemblyName assemblyName in assemblyNames)
            {
                try
                {
                    // Assemblies that cannot be found or are not valid images are skipped; other
                    // failures are wrapped with the assembly's full name.
                    var assembly = Assembly.Load(assemblyName);
                    var schemaFactory = FindSchemaFactory(assembly);
                    schemaFactories.Add(schemaFactory.Name, schemaFactory);
                }
                catch (FileNotFoundException)
                {
                }
                catch (BadImageFormatException)
                {
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка во время создания SchemaFactory из сборки '" + assemblyName.FullName + "'", ex);
                }
            }
        }

        public SchemaStore(Assembly schemaAssembly)
        {
            var schemaFactory = FindSchemaFactory(schemaAssembly);
            schemaFactories.Add(schemaFactory.Name, schemaFactory);
        }

        public SchemaFactory GetSchemaFactory(ITokenList tokenList, Settings settings)
        {
            lock (this)
            {
                // Each pass inserts one more token and asks every factory again, so the first
                // factory to accept the shortest sufficient prefix wins; when InsertNextToken
                // returns false the lookup ends in SchemaNotFoundException.
                while (tokenList.InsertNextToken())
                {
                    var schemaFactory = schemaFactories.Values.FirstOrDefault(f => f.CanResolve(tokenList, settings));
                    if (schemaFactory != null)
                        return schemaFactory;
                }
            }
            throw new SchemaNotFoundException();
        }

        public SchemaFactory GetSchemaFactory(string name)
        {
            // An unknown name gives null instead of an exception.
            if (!schemaFactories.ContainsKey(name))
                return null;
            return schemaFactories[name];
        }

        static Assembly ServerLoadAssembly(FileInfo fileInfo)
        {
            using (var fileStream = fileInfo.OpenRead())
            using (var ms = new MemoryStream())
            {
                fileStream.CopyTo(ms);
                return Assembly.Load(ms.ToArray());
            }
        }

        static Assembly ClientLoadAssembly(FileInfo fileInfo)
        {
            return Assembly.LoadFrom(fileInfo.FullName);
        }

        static SchemaFactory FindSchemaFactory(Assembly assembly)
        {
            try
            {
                // Matches the simple type name in any namespace and instantiates it with its
                // parameterless constructor; the result is null if the type is absent or is not a
                // SchemaFactory.
                return assembly.GetTypes().FirstOrDefault(type => type.Name == "SchemaFactory").Return(type => Activator.CreateInstance(type) as SchemaFactory);
            }
            catch (ReflectionTypeLoadException e)
            {
                // The loader exceptions carry the causes, so each one's type, message and stack
                // trace goes into the new exception's message.
                var sb = new StringBuilder();
                foreach (var exception in e.LoaderExceptions)
                    sb.AppendFormat("Loader exception {0}\n{1}\n{2}\n", exception.GetType(), exception.Message, exception.StackTrace);
                throw new InvalidOperationException(sb.ToString(), e);
            }
        }
    }
}
