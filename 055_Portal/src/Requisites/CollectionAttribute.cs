/*
 * Marks a requisite constant; RequisiteNames collects such constants' values as
 * CollectionRequisites.
 */
using System;

namespace Portal.Requisites
{
    [AttributeUsage(AttributeTargets.Field)]
    public class CollectionAttribute : Attribute
    {
    }
}
