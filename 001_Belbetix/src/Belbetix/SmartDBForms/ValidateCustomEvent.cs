namespace Belbetix.SmartDBForms
{
	/// <summary>
	/// This custom event is used for the MyDBTable.Validate Custom event.
	/// </summary>
	public class ValidateCustomEvent : CustomEvent
	{
		/// <summary>
		/// The value to check is fixed at construction; handlers report their result through
		/// IsValid and ErrorMessage.
		/// </summary>
		public ValidateCustomEvent(object value) : base(null, null)
		{
			_value = value;
		}

		//Prevents the compiler from marking the type as beforefieldinit.
		static ValidateCustomEvent()
		{}
		
		public bool IsValid
		{
			get { return _valid; }
			set { _valid = value; }
		}
		/// <summary>
		/// Starts valid, so a handler must set IsValid to false to reject; ErrorMessage stays null
		/// unless set.
		/// </summary>
		bool _valid = true;

		public object Value
		{
			get
			{
				return _value;
			}
		}
		object _value;

		public string ErrorMessage
		{
			get
			{
				return _errorMessage;
			}
			set
			{
				_errorMessage = value;
			}
		}
		string _errorMessage;
	} //ValidateCustomEvent
} //Belbetix.SmartDBForms
