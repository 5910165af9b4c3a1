/*
 * Contract for sending usage telemetry: feature hits, events with metrics, and the start and
 * entity events of a write-back run.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Hubble.SDK.Models;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface ITelemetryHelper
    {
        void TrackFeature(string feature, string reference);
        /// <summary>
        /// Sends a named event with its measured values.
        /// </summary>
        void Track(string feature, string reference, List<Metric> metrics);
        void TrackWriteBackStart(DateTime writeBackLastRun);
        /// <summary>
        /// Takes the entity and action kinds as plain strings, so callers choose the labels.
        /// </summary>
        void TrackWriteBackEntity(string entityType, string actionType);
    }
}
