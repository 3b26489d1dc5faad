using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace ZedGraph
{
	/// <summary>
	/// A class that implements an ordinal axis scale, where each value is placed
	/// at its ordinal position rather than at its numeric value.
	/// </summary>
	[Serializable]
	internal  class OrdinalScale : Scale, ISerializable
	{
		/// <summary>
		/// Current schema value that defines the version of the serialized file
		/// </summary>
		public const int schema2 = 10;

		// public access methods

		/// <summary>
		/// Default constructor that defines the owner of this <see cref="Axis"/>.
		/// </summary>
		/// <param name="owner">
		/// A reference to the <see cref="Axis"/> object that is the
		/// owner of this <see cref="Scale"/>
		/// </param>
		public OrdinalScale(Axis owner) : base(owner)
		{
		}

		/// <summary>
		/// The Copy Constructor
		/// </summary>
		/// <param name="rhs">The Scale object from which to copy</param>
		/// <param name="owner">
		/// A reference to the <see cref="Axis"/> object that is the
		/// owner of this <see cref="Scale"/>
		/// </param>
		public OrdinalScale(Scale rhs, Axis owner) : base(rhs, owner)
		{
		}

		/// <summary>
		/// Creates a deep copy of this <see cref="Scale"/> for the given owner.
		/// </summary>
		/// <remarks>
		/// .NET doesn't support virtual constructors, so you need to override
		/// Clone for all inherited subclasses.
		/// </remarks>
		/// <returns>A deep copy of this object.</returns>
		public override Scale Clone(Axis owner)
		{
			return new OrdinalScale(this, owner);
		}

		/// <summary>
		/// Returns an instance of the <see cref="AxisType"/> value for this axis.
		/// </summary>
		/// <value>AxisType.Ordinal</value>
		public override AxisType Type
		{
			get { return AxisType.Ordinal; }
		}

		/// <summary>
		/// Select reasonable ordinal axis scale values for the range, the major step
		/// and the minor step of this axis.
		/// </summary>
		/// <param name="pane">
		/// A reference to the <see cref="GraphPane"/> object in which this
		/// <see cref="Axis"/> resides.
		/// </param>
		/// <param name="g">
		/// A <see cref="Graphics"/> object suitable for font size calculations
		/// </param>
		/// <param name="scaleFactor">
		/// The previously calculated scaleFactor value for this axis.  Scale factor is
		/// based on the overall scale of the font, which is scaled for very large or
		/// small resolutions.
		/// </param>
		override public void PickScale(GraphPane pane, Graphics g, float scaleFactor)
		{
			base.PickScale(pane, g, scaleFactor);

			PickScale(pane, g, scaleFactor, this);
		}

		/// <summary>
		/// Takes the scale as a parameter, so the ordinal rules can be applied to any Scale
		/// instance, not only this one.
		/// </summary>
		internal static void PickScale(GraphPane pane, Graphics g, float scaleFactor, Scale scale)
		{
			// A range under one ordinal is widened by 0.5 on the side that is auto, or on min when
			// max is fixed. Step calculation and the end padding are skipped. For example min 3,
			// max 3, max auto gives 3..3.5.
			if (scale._max - scale._min < 1)
			{
				if (scale._maxAuto)
					scale._max = scale._min + 0.5;
				else
					scale._min = scale._max - 0.5;
				return;
			}

			// If the user hasn't set the MajorStep value,
			// then calculate the MajorStep
			if (scale._majorStepAuto)
			{
				scale._majorStep = CalcStepSize(scale._max - scale._min,
					scale._ownerAxis is XAxis ||
					scale._ownerAxis is X2Axis ?
					Default.TargetXSteps : Default.TargetYSteps);

				// if pane layout is set to PreventOverlap, then calculate a MajorStep
				// size that will prevent labels
				if (scale.IsPreventLabelOverlap)
				{
					// A larger step wins when it keeps labels apart. Range 100 with room for 8
					// labels gives ceil(12.5) = 13.
					double valStep = scale.CalcMaxLabels(g, pane, scaleFactor);
					double ms = Math.Ceiling((scale._max - scale._min) / valStep);
					if (ms > scale._majorStep)
						scale._majorStep = ms;
				}
			}

			// make sure scale._majorStep is an integer
			scale._majorStep = (int)scale._majorStep;

			// make sure scale._majorStep is at least 1
			if (scale._majorStep < 1)
				scale._majorStep = 1;

			// If the user hasn't set the MinorStep value,
			// then calculate the MinorStep
			if (scale._minorStepAuto)
				scale._minorStep = CalcStepSize(scale._majorStep,
					scale._ownerAxis is XAxis ||
					scale._ownerAxis is X2Axis ?
					Default.TargetMinorXSteps : Default.TargetMinorYSteps);

      // Half-unit padding keeps the first and last ordinals off the axis edges. An auto range
      // 1..10 becomes 0.5..10.5.
      if (scale._minAuto)
        scale._min -= 0.5;
      if (scale._maxAuto)
        scale._max += 0.5;
		}

		// Constructor for deserializing objects
		/// <summary>
		/// The special constructor that is used to deserialize
		/// this object.  Note that the implementation of this method also
		/// calls <see cref="Scale.Scale(SerializationInfo, StreamingContext)"/>, so the
		/// values for the base class are also restored from the <see cref="SerializationInfo"/>
		/// data.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> instance that defines the
		/// serialized data
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> instance that contains the
		/// serialized data
		/// </param>
		protected OrdinalScale(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// GetInt32 throws SerializationException if the "schema2" entry is missing. The value
			// read is not used.
			info.GetInt32("schema2");
		}
		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> instance with the data
		/// needed to serialize the target object.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> instance to be populated with the
		/// serialized data.
		/// </param>
		/// <param name="context">The destination context of the serialization.</param>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The key must match the one read in the deserializing constructor. Base class data is
			// written first.
			info.AddValue("schema2", schema2);
		}
	}
}
