// Stands in for Android.Text.InputTypes, the keyboard kinds of an EditText.
using System;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		ClassText = 0x00000001,
		ClassPhone = 0x00000003,
		TextVariationEmailAddress = 0x00000020
	}
}
