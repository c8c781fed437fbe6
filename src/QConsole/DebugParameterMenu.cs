/*
 * Builds an editing form for a console command's method parameters and invokes the method with the
 * values gathered. CreateModifiers reads the parameters by reflection and spawns one modifier
 * prefab per parameter under ctn_genericMenuSizer. Each modifier seeds a value in the parameters
 * array, and its UI listeners write back into that same slot. The left button passes the array
 * straight to MethodInfo.Invoke, as do float sliders on every change when CallOnUpdate is set; the
 * right button only hides the menu.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using QConsole;

namespace QConsole
{
	public class DebugParameterMenu : MonoBehaviour
	{
		/// <summary>
		/// One prefab per kind; enum, string-enum and string-list parameters all share
		/// enumModifierMenu, each filled with its own option list.
		/// </summary>
		public GameObject intModifierMenu;
		public GameObject boolModifierMenu;
		public GameObject floatModifierMenu;
		public GameObject stringModifierMenu;
		public GameObject enumModifierMenu;

		Command command;

		/// <summary>
		/// Holds one argument per method parameter, in declaration order; each UI listener writes
		/// only its own index.
		/// </summary>
		object[] parameters;

		/// <summary>
		/// Looks only at attributes placed directly on the parameter and returns the first of type
		/// T, or null.
		/// </summary>
		public T GetAttribute<T>( ParameterInfo p ) where T : class
		{
			// get the custom attributes for the given type
			object[] attrs = p.GetCustomAttributes( typeof( T ), false );

			// if we have any, return the first one
			if ( attrs.Length > 0 )
				return attrs[ 0 ] as T;

			return null;
		}

		public void CreateModifiers( Command command )
		{
			this.command = command;

			Transform parent = transform.Find( "ctn_genericMenuSizer" );

			Text commandName = parent.transform.Find( "txt_command" ).GetComponent<Text>();
			commandName.text = command.CommandName;

			// Taken out of the parent while modifiers are spawned and re-parented at the end, so
			// it follows them among the parent's children.
			var doneButton = parent.transform.Find( "ctn_twoButton" );
			doneButton.SetParent( null );

			//spawn new modifiers
			var parameters = command.MethodInfo.GetParameters();
			this.parameters = new object[ parameters.Length ];

			object[] inits = new object[ parameters.Length ];

			//get init if we have one, cache in input[] 
			if ( command.Init != null )
				command.Init.Invoke( null, inits );

			for ( int i = 0; i < parameters.Length; i++ )
			{
				// Copy of the loop variable for the listeners below, which run later, when i has
				// already moved past this index.
				int realI = i;
				ParameterInfo p = parameters[ i ];
				bool stringEnum = StringEnum.IsStringEnum( p.ParameterType );
				StringListAttribute stringListAttribute = GetAttribute<StringListAttribute>( p );

				// The checks are not exclusive and a later match wins, so a string parameter with
				// a StringListAttribute gets the dropdown; a type matching none leaves menu null.
				GameObject menu = null;

				if ( p.ParameterType == typeof( int ) )
					menu = Instantiate( intModifierMenu );

				if ( p.ParameterType == typeof( bool ) )
					menu = Instantiate( boolModifierMenu );

				if ( p.ParameterType == typeof( float ) )
					menu = Instantiate( floatModifierMenu );

				if ( p.ParameterType == typeof( string ) )
					menu = Instantiate( stringModifierMenu );

				if ( p.ParameterType.IsEnum )
					menu = Instantiate( enumModifierMenu );

				if ( stringEnum )
					menu = Instantiate( enumModifierMenu );

				if ( stringListAttribute != null )
					menu = Instantiate( enumModifierMenu );

				menu.transform.SetParent( parent, false );
				//if we have default attribute
				ApplyDefaultValueAttribute( p, realI );

				//get init value here, setup modifier here.
				if ( p.ParameterType == typeof( int ) )
				{
					//setup text
					Text parameterText = menu.transform.Find( "txt_parameter" ).GetComponent<Text>();
					// An int with no default starts at IncrementStep, so with a step of 5 the text
					// shows 5 and one left click brings it to 0.
					if ( this.parameters[ realI ] == null )
						this.parameters[ realI ] = command.IncrementStep;

					parameterText.text = this.parameters[ realI ].ToString();
					GameObject leftButton = menu.transform.Find( "btn_leftButton" ).gameObject;
					leftButton.GetComponent<Button>().onClick.AddListener( () =>
				{
						int decrement = -command.IncrementStep;
					IncrementInt( parameterText, decrement, realI );
				} );

					GameObject rightButton = menu.transform.Find( "btn_rightButton" ).gameObject;
					rightButton.GetComponent<Button>().onClick.AddListener( () =>
				{
					int increment = command.IncrementStep;
					IncrementInt( parameterText, increment, realI );
				} );

				} else if ( p.ParameterType == typeof( float ) )
				{
					//setup text
					Text parameterText = menu.transform.Find( "txt_parameter" ).GetComponent<Text>();
					// Floats ignore ApplyDefaultValueAttribute: the slot is overwritten with the
					// Init value, which must be a boxed float, or with 1 when Init supplied
					// nothing.
					float floatInput = inits != null && inits[ i ] != null ? ( float )inits[ i ] : 1;

					this.parameters[ realI ] = floatInput;

					parameterText.text = floatInput.ToString();
					//setup slider
					GameObject sliderObject = menu.transform.Find( "sld_parameter" ).gameObject;

					Slider slider = sliderObject.GetComponent<Slider>();

					// The range is applied before the value so the start value is clamped against
					// the command's bounds, not the prefab's.
					SetRangeIfValid( p, slider );

					//if we have default , set it
					slider.value = floatInput;

					// Registered after the start value is set, so that assignment does not fire
					// it; later changes show two decimals.
					slider.onValueChanged.AddListener( ( float value ) =>
					{
						this.parameters[ realI ] = value;
						parameterText.text = value.ToString( "n2" );
						if ( command.CallOnUpdate )
							ExecuteCommand();
					} );

				} else if ( p.ParameterType == typeof( bool ) )
				{
					var parameterToggle = menu.transform.Find( "toggle_parameter" ).GetComponent<Toggle>();

					// Booleans always start false, whatever default the parameter declares.
					parameterToggle.isOn = false;
					this.parameters[ realI ] = false;
					parameterToggle.onValueChanged.AddListener( ( bool value ) =>
					{
						this.parameters[ realI ] = value;
					} );

				} else if ( p.ParameterType.IsEnum )
				{

					var parameterDropdown = menu.GetComponentInChildren<Dropdown>();
					parameterDropdown.ClearOptions();

					//get type names of the enum
					string[] typeNames = System.Enum.GetNames( p.ParameterType );
					// A default is matched case-insensitively against the enum names and selects
					// that option, e.g. default "green" with names Red, Green selects index 1.
					foreach ( var name in typeNames )
					{
						parameterDropdown.options.Add( new Dropdown.OptionData( name ) );
						//we have a default value, make the drop down default to the type.
						if ( this.parameters[ realI ] != null
							&& name.ToLower() == this.parameters[ realI ].ToString().ToLower() )
							parameterDropdown.value = parameterDropdown.options.Count - 1;
					}

					//parsing first value
					this.parameters[ realI ] = System.Enum.Parse( p.ParameterType, parameterDropdown.options[ parameterDropdown.value ].text, true );
					//on change, set value
					parameterDropdown.onValueChanged.AddListener( ( int value ) =>
					{
						var enumStringValue = parameterDropdown.options[ value ].text;
						this.parameters[ realI ] = System.Enum.Parse( p.ParameterType, enumStringValue, true );
					} );

				} else if ( stringEnum )
				{

					var parameterDropdown = menu.GetComponentInChildren<Dropdown>();
					parameterDropdown.ClearOptions();

					string[] enumValues = StringEnum.GetValues( p.ParameterType );

					foreach ( var enumValue in enumValues )
						parameterDropdown.options.Add( new Dropdown.OptionData( enumValue ) );

					// String-enum and string-list parameters start at the first option and ignore
					// defaults, so their lists need at least one entry.
					this.parameters[ realI ] = StringEnum.FromString( p.ParameterType, parameterDropdown.options[ 0 ].text );

					parameterDropdown.onValueChanged.AddListener( ( int value ) =>
					{
						var enumStringValue = parameterDropdown.options[ value ].text;
						this.parameters[ realI ] = StringEnum.FromString( p.ParameterType, enumStringValue );
					} );

				} else if ( stringListAttribute != null )
				{
					var parameterDropdown = menu.GetComponentInChildren<Dropdown>();
					parameterDropdown.ClearOptions();

					List<string> stringList = stringListAttribute.GetList();

					foreach ( string value in stringList )
						parameterDropdown.options.Add( new Dropdown.OptionData( value ) );

					this.parameters[ realI ] = parameterDropdown.options[ 0 ].text;

					parameterDropdown.onValueChanged.AddListener( ( int value ) =>
					{
						var stringValue = parameterDropdown.options[ value ].text;
						this.parameters[ realI ] = stringValue;
					} );

				} else if ( p.ParameterType == typeof( string ) )
				{
					// The string slot keeps its default, or null, until the field is edited; the
					// input field is not filled with it.
					var parameterInput = menu.transform.Find( "InputField" ).GetComponent<InputField>();
					parameterInput.onValueChanged.AddListener( ( string value ) =>
					{
						this.parameters[ realI ] = value;
					} );
				}
			}

			//show double confirm layout
			doneButton.SetParent( parent );
			// SetParent keeps the world transform by default, so the local scale is reset to one
			// afterwards.
			doneButton.localScale = Vector3.one;
		}

		void ApplyDefaultValueAttribute( ParameterInfo p, int realI )
		{
			// A DefaultValue attribute wins over a C# default, and its Default is unboxed as int,
			// so it only suits int values; a parameter without a C# default reports DBNull and is
			// left alone.
			var defaults = ( DefaultValue[] )p.GetCustomAttributes( typeof( DefaultValue ), false );

			if ( defaults.Length > 0 )
				parameters[ realI ] = ( int )defaults[ 0 ].Default;
			else if ( p.DefaultValue != null && p.DefaultValue.GetType() != typeof( System.DBNull ) )
				parameters[ realI ] = p.DefaultValue;
		}

		static void SetRangeIfValid( ParameterInfo p, Slider slider )
		{
			// Uses the first CommandRange attribute; without one the slider keeps the prefab's
			// range.
			var range = ( CommandRange[] )p.GetCustomAttributes( typeof( CommandRange ), false );
			if ( range.Length > 0 )
			{
				slider.minValue = range[ 0 ].Min;
				slider.maxValue = range[ 0 ].Max;
			}
		}

		void IncrementInt( Text parameterText, int incrementStep, int realI )
		{
			// The displayed text is the running value: text 5 with a step of -5 becomes 0 both on
			// screen and in parameters.
			int num = int.Parse( parameterText.text );
			num += incrementStep;
			parameterText.text = num.ToString();
			parameters[ realI ] = num;
		}


		//just modify left button for 'ok' type
		public void HandleLeftButtonClicked()
		{
			ExecuteCommand();
			gameObject.SetActive( false );
		}

		/// <summary>
		/// The values are passed as they are held, so a string with spaces or left null stays one
		/// argument.
		/// </summary>
		void ExecuteCommand()
		{
			//run command here
			command.MethodInfo.Invoke( command.Target, parameters );
		}

		//modify right button for 'cancel'
		public void HandleRightButtonClicked()
		{
			// Cancels by hiding only; the command is not run here, though CallOnUpdate sliders may
			// already have run it.
			gameObject.SetActive( false );
		}
	}
}
