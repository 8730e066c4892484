-- The survey controls' answers (AbstractSurvey): one row per respondent (Guid) and answer.
CREATE TABLE [dbo].[SuperSurvey] (
    [Question] varchar(200) NOT NULL,
    [Answer] varchar(8000) NOT NULL,
    [Guid] varchar(100) NOT NULL,
    [CreateTime] datetime NOT NULL,
    [ControlName] varchar(200) NOT NULL,
    [url] varchar(400) NOT NULL,
    [title] varchar(200) NULL
);
