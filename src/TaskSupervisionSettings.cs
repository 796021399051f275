using System;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
    /// <summary>
    /// Holds a snapshot of a mechanical unit's supervision settings; edits stay local until
    /// WriteDataToController, and Dispose releases the unit, so one instance owns it.
    /// </summary>
    internal class TaskSupervisionSettings : IDisposable
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public TaskSupervisionSettings()
        {
            _mechUnit = null;
            _pathSupLevel = 0;
            _jogSupLevel = 0;
            _pathSupOn = false;
            _jogSupOn = false;
            _maxLevel = 0;
        }

        /// <summary>
        /// Constructor copying the data from a MechUnit.
        /// </summary>
        /// <param name="mu">The mechanical unit whose settings are read</param>
        public TaskSupervisionSettings( MechUnit mu )
        {
            // No null check: a null unit throws NullReferenceException here on the first property
            // read.
            _mechUnit = mu;
            _pathSupLevel = _mechUnit.PathSupervisionLevel;
            _jogSupLevel = _mechUnit.JogSupervisionLevel;
            _pathSupOn = _mechUnit.PathSupervisionEnabled;
            _jogSupOn = _mechUnit.JogSupervisionEnabled;
            // MaxLevel is only read, never written back or used to bound the levels, so callers
            // must keep levels within it.
            _maxLevel = _mechUnit.JogAndPathMaxLevel;
        }

        /// <summary>
        /// Gets or sets the Mechanical Unit.
        /// </summary>
        public MechUnit MechUnit
        {
            get { return _mechUnit; }
            // Replacing the unit does not dispose the previous one or reread the cached values.
            set { _mechUnit = value; } 
        }

        /// <summary>
        /// Gets or sets the path supervision level.
        /// </summary>
        public int PathSupLevel
        {
            get { return _pathSupLevel; }
            set { _pathSupLevel = value; }
        }

        /// <summary>
        /// Gets or sets the jog supervision level.
        /// </summary>
        public int JogSupLevel
        {
            get { return _jogSupLevel; }
            set { _jogSupLevel = value; }
        }

        /// <summary>
        /// Gets or sets wheter path supervision is enabled or not.
        /// </summary>
        public bool PathSupOn
        {
            get { return _pathSupOn; }
            set { _pathSupOn = value; }
        }

        /// <summary>
        /// Gets or sets wheter jog supervision is enabled or not.
        /// </summary>
        public bool JogSupOn
        {
            get { return _jogSupOn; }
            set { _jogSupOn = value; }
        }

        /// <summary>
        /// Gets or sets the maximum value allowed for supervision.
        /// </summary>
        public int MaxLevel
        {
            get { return _maxLevel; }
            set { _maxLevel = value; } 
        }

        /// <summary>
        /// Writes the values to the mechanical unit's controller.
        /// </summary>
        public void WriteDataToController()
        {
            try
            {
                // Each setter goes to the controller in turn, so a failure midway leaves the jog
                // settings written and the path settings not.
                _mechUnit.JogSupervisionLevel = _jogSupLevel;
                _mechUnit.JogSupervisionEnabled = _jogSupOn;
                _mechUnit.PathSupervisionLevel = _pathSupLevel;
                _mechUnit.PathSupervisionEnabled =  _pathSupOn;
            } 
            catch( GeneralException ex )
            {
                // GeneralException is passed on through ReThrowException, while any other
                // exception, including a null unit, goes through GenerateException.
                ExceptionHelp.ReThrowException( this, "WriteDataToController", ex );
            }
            catch( Exception ex )
            {
                ExceptionHelp.GenerateException( this, "WriteDataToController", ex );
            }
        }

        public void Dispose()
        {
            try
            {
                //dispose automation interface object
                if( null != _mechUnit )
                    _mechUnit.Dispose();

                // Clearing the field makes a second Dispose call do nothing, but any later write
                // fails.
                _mechUnit = null;
            }
            catch( Exception ex )
            {
                ExceptionHelp.GenerateException( this, "Dispose", ex );
            }
        }

        private MechUnit	_mechUnit;
        private int			_pathSupLevel;
        private int			_jogSupLevel;
        private bool		_pathSupOn;
        private bool		_jogSupOn;
        private int			_maxLevel;
    }
}
