/*
 * Turns picked photos into clause image records saved on the device, and later loads those saved
 * images back into an assessment plan. BuildAssessmentImageFromPhotos copies the photo under a new
 * name and records only its file name. BuildAssessmentDetailForWeb walks the plan's schedule,
 * location, criteria, sampling, clause and image lists and joins each stored file name with the
 * image storage folder to read the bytes.
 */
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;
using System.IO;

namespace PelleLor.SPS.MBL.Helpers
{
    public static class AssessmentHelper
    {
        public static AssessmentClauseImage BuildAssessmentImageFromPhotos(SelectedImageViewModel selectedImageViewModel, string assessmentClauseId)
        {
            AssessmentClauseImage assessmentClauseImage = new AssessmentClauseImage();
            // The bytes are read before anything is stored, so a temporary source file is deleted
            // only after its copy has been written.
            byte[] imageByteData = ImageHelper.GetByteArrayForImage(selectedImageViewModel.ImageSrcDisplay);

            if (string.IsNullOrEmpty(assessmentClauseImage.MobileImagePath))
            {
                string extension = Path.GetExtension(selectedImageViewModel.ImageSrcDisplay);
                // The name is the clause id, an underscore and 15 digits of UTC day, month,
                // two-digit year, hours, minutes, seconds and milliseconds.
                string mobileImageName = assessmentClauseId + "_" + DateTime.UtcNow.ToString("ddMMyyHHmmssfff");
                assessmentClauseImage.MobileImageName = mobileImageName;
                string storedImagePath = ImageHelper.StoreImageToLocal(imageByteData, mobileImageName, extension, false, true);
                // Only the file name is kept; BuildAssessmentDetailForWeb recombines it with the
                // Images storage folder.
                assessmentClauseImage.MobileImagePath = Path.GetFileName(storedImagePath);

                if (selectedImageViewModel.IsFromTempFolder)
                {
                    ImageHelper.DeleteImageFromLocal(selectedImageViewModel.ImageSrcDisplay);
                }
            }
            assessmentClauseImage.AssessmentClause_Id = assessmentClauseId;
            return assessmentClauseImage;
        }

        public static void BuildAssessmentDetailForWeb(AssessmentPlan assessmentPlan)
        {
            // The folder is resolved once and reused for every image in the plan.
            var imageStoragePath = FileHelper.GetFileStoragePath(FileStoragePath.Images);
            assessmentPlan.AssessmentSchedule.ForEach(k =>
            {
                k.AssessmentLocation.ForEach(x =>
                {
                    x.AssessmentCriteria.ForEach(a =>
                    {
                        a.AssessmentSampling.ForEach(b =>
                        {
                            b.AssessmentClause.ForEach(c =>
                            {
                                c.AssessmentClauseImage.ForEach(p =>
                                {
                                    // An image with no ImageName takes its MobileImageName
                                    // instead.
                                    if (string.IsNullOrEmpty(p.ImageName))
                                    {
                                        p.ImageName = p.MobileImageName;
                                    }
                                    // Deleted images get no bytes or extension loaded.
                                    if (p.Status != (int)AssessmentClauseImageStatus.Deleted)
                                    {
                                        var extension = Path.GetExtension(p.MobileImagePath);
                                        p.OriginalImage = ImageHelper.GetByteArrayForImage(Path.Combine(imageStoragePath, p.MobileImagePath));
                                        p.OriginalImageExtension = extension;
                                    }
                                });
                            });
                        });
                    });
                });
            });
        }
    }
}
