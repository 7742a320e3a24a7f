using System;

#region Class: SandboxRules
namespace FendaLin.Basic
{
	public class SandboxRules
	{
		private Internal.SandboxChecker _impl_;

		/// <summary>
		/// Every Is* query requires Connect to have been called first.
		/// </summary>
		private void _connect_check_()
		{
			if (null == _impl_)
				throw new System.Exception("SandboxRules are not attached to a BasicIdeCtl, BasicNoUIObj or BasicIdeObj object.");
		}

		public SandboxRules()
		{
		}

		/// <summary>
		/// Attaching to the same checker again is allowed; a rule set that is already attached to a
		/// different checker throws.
		/// </summary>
		internal void Connect(Internal.SandboxChecker sandboximpl)
		{
			if (sandboximpl != _impl_ && _impl_ != null)
				throw new System.Exception("SandboxRules can't be shared by multiple BasicIdeCtl/BasicNoUIObj/BasicIdeObj controls.");
			_impl_ = sandboximpl;
		}

		/// <summary>
		/// Each of the three Allow members returns false by default, so nothing is allowed unless a
		/// derived class overrides it.
		/// </summary>
		public virtual bool AllowBuiltin(string name)
		{ return false; }

		public virtual bool AllowMember(System.Type type, System.Reflection.MemberInfo memberInfo)
		{ return false; }

		public virtual bool AllowType(Type type)
		{ return false; }

		protected internal virtual void FlushCaches() { }

		/// <summary>
		/// Determines whether user code is allowed to call the member on type by name.
		/// The name may be an operatorname (See Reflection.ExpandoOperatorNames).
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool IsDynamicAllowed(Type type, string name)
		{
			_connect_check_();
			return _impl_.IsDynamicAllowed(type, name);
		}

		/// <summary>
		/// Determines whether user code is allowed a reference to the member of type.
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="memberInfo"></param>
		/// <returns></returns>
		public bool IsMemberAllowed(Type type, System.Reflection.MemberInfo memberInfo)
		{
			_connect_check_();
			return _impl_.IsMemberAllowed(type, memberInfo);
		}
		/// <summary>
		/// Determines if this type is required to pass through sandboxrules->AllowMember to return some result other than a scalar.
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool IsResultAllowed(Type type)
		{
			_connect_check_();
			return _impl_.IsResultAllowed(type);
		}

		/// <summary>
		/// Determines whether user code is allowed to call this type by name.
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool IsTypeAllowed(Type type)
		{
			_connect_check_();
			return _impl_.IsTypeAllowed(type);
		}
	}
}
#endregion
