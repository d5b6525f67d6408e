/*
 * Storage errors form a small exception hierarchy: a base StorageException and four subclasses for
 * an item that already exists, an item not found, denied permission and a failed remote service.
 * Each subclass passes its message and any inner exception up to the base, so a single catch of
 * StorageException handles every kind.
 */
using System;

namespace Zendanix.Belmerel.Shared.Storage
{
    public class StorageException : Exception
    {
        /// <summary>
        /// With no message given, the text comes from the default that Exception supplies.
        /// </summary>
        public StorageException() { }
        public StorageException(string errormessage) : base(errormessage) { }
        /// <summary>
        /// The cause is kept as InnerException, so the underlying failure's details and stack trace
        /// survive the wrapping.
        /// </summary>
        public StorageException(string errormessage, Exception originalexception) : base(errormessage, originalexception) { }
    }

    /// <summary>
    /// Catch blocks for these subclasses must come before one for StorageException, or the base
    /// catch takes them first.
    /// </summary>
    public class AlreadyExistsException : StorageException
    {
        public AlreadyExistsException() : base("Already exists.") { }
        public AlreadyExistsException(string errormessage) : base(errormessage) { }
        public AlreadyExistsException(string errormessage, Exception originalexception) : base(errormessage, originalexception) { }
    }

    public class NotFoundException : StorageException
    {
        public NotFoundException() : base("Not found.") { }
        public NotFoundException(string errormessage) : base(errormessage) { }
        public NotFoundException(string errormessage, Exception originalexception) : base(errormessage, originalexception) { }
    }

    public class PermissionDeniedException : StorageException
    {
        public PermissionDeniedException() : base("Permission denied.") { }
        public PermissionDeniedException(string errormessage) : base(errormessage) { }
        public PermissionDeniedException(string errormessage, Exception originalexception) : base(errormessage, originalexception) { }
    }

    public class RemoteServiceException : StorageException
    {
        /// <summary>
        /// The parameterless constructors in each subclass supply fixed default text.
        /// </summary>
        public RemoteServiceException() : base("Remote service failed.") { }
        public RemoteServiceException(string errormessage) : base(errormessage) { }
        public RemoteServiceException(string errormessage, Exception originalexception) : base(errormessage, originalexception) { }
    }
}
