/*
 * Empty public class that other assemblies cannot create, since its constructor is internal.
 */
namespace FendaLin.Basic
{
    public class NamespaceDoc
    {
        internal NamespaceDoc()
        {
        }
    }
}
