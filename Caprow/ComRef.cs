/*
 * Wraps an object and, when disposed or finalized, releases it with Marshal.ReleaseComObject if it
 * is a COM object; Obj returns null afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace Caprow
{
	public sealed class ComRef<T> : IDisposable where T : class
	{
		T _obj;

		public T Obj
		{
			get { return _obj; }
		}

		public ComRef(T obj)
		{
			_obj = obj;
		}

		~ComRef()
		{
			Dispose(false);
		}

		#region IDisposable member

		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		void Dispose(bool disposing)
		{
			if (_obj != null)
			{
				if (Marshal.IsComObject(_obj)) Marshal.ReleaseComObject(_obj);
				_obj = null;
			}
		}
	}
}
