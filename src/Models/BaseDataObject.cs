/*
 * Base model with change notification that gives every new instance a fresh GUID string Id and
 * carries creation, update and AzureVersion values.
 */
using System;

using RenlaLor.Helpers;
using RenlaLor.ViewModels;

namespace RenlaLor.Models
{
    public class BaseDataObject : ObservableObject
    {
        public BaseDataObject()
        {
            Id = Guid.NewGuid().ToString();
        }
        public string Id { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
        public string AzureVersion { get; set; }
    }
}
